/*
 * Runs the program against a StandIn whose folder holds three log files, and drives the data
 * logging tab through ProgramSession. It checks the CSV written by each download mode and which
 * logs each erase leaves. The constructor seeds the logs before any session starts.
 * StartOnDataLoggingTab waits until the tab counts all three, and DownloadTo raises the download
 * event, dismisses the message box and reads the resulting file. Each test closes MainView at its
 * end, and Dispose releases the StandIn.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ControllerTools.Tests
{
    public class DataLoggingTests : IDisposable
    {
        /// <summary>
        /// Full type name of the event arguments raised as LogDownload, passed along with
        /// Name=value assignments such as FilePathOnHost and Mode.
        /// </summary>
        private const string Download = "PrivaZo.ControllerTools.Presenters.LogDownloadEventArgs";
        private readonly StandIn _standIn = new StandIn();
        /// <summary>
        /// Three days back at 09:00, so all three logs, a day apart, lie in the past. With n=2 the
        /// last log starts yesterday at 09:00.
        /// </summary>
        private readonly DateTime _day = DateTime.Today.AddDays(-3).AddHours(9);

        public DataLoggingTests()
        {
            // Three logs a day apart, of two records each.
            for (var n = 0; n < 3; n++)
            {
                var start = _day.AddDays(n);
                // Files are named LOG0.dl to LOG2.dl, and the erase test checks LOG0.dl by name.
                var path = Path.Combine(_standIn.Folder, "LOG" + n + ".dl");
                File.WriteAllBytes(path, DataLogTests.WriteLog(start, 200 + n, 210 + n));
                // Each file's write time is one hour after its first record, for example 10:00 for
                // a log that starts at 09:00.
                File.SetLastWriteTime(path, start.AddHours(1));
            }
        }

        public void Dispose()
        {
            _standIn.Dispose();
        }

        private ProgramSession StartOnDataLoggingTab()
        {
            var session = ProgramSession.Create(_standIn.Address, "Example.jcf");
            session.Start();
            Assert.True(session.WaitFor("MainView", "Model.Title"));
            // The status names the device Bench at address 0. Connecting is allowed up to 20
            // seconds.
            Assert.True(StandIn.WaitFor(() => session.Read("MainView", "statusBarConnectionPanel.Text") == "Connected to Bench (0)", 20000));
            // Selecting tab 6 brings up DataLoggingView, whose log count is awaited next.
            session.Act("MainView", "pagesTabControl", "select:6");
            // A count of 3 matches the three seeded files, so downloads can begin.
            Assert.True(StandIn.WaitFor(() => session.Read("DataLoggingView", "availableLogsTextBox.Text") == "3"));
            return session;
        }

        private static string[] DownloadTo(ProgramSession session, string csv, params string[] assignments)
        {
            // FilePathOnHost always comes first, followed by the test's mode and its options.
            session.RaiseWith("DataLoggingView", "LogDownload", Download, new[] { "FilePathOnHost=" + csv }.Concat(assignments).ToArray());
            // Every download ends in a message box that must be closed before the next action, and
            // the CSV is read only after that.
            Assert.True(session.WaitFor("MessageBoxForm"));
            session.Close("MessageBoxForm");
            return File.ReadAllLines(csv);
        }

        [Fact]
        public void AllLogsDownloadIntoOneCsvAndAreErased()
        {
            var session = StartOnDataLoggingTab();

            // allLogs takes every log, so a single CSV gets both rows from each of the three.
            var lines = DownloadTo(session, Path.Combine(session.Folder, "all.csv"), "Mode=allLogs");

            Assert.Equal("Date,Time,Temperature,Setpoint", lines[0]);
            // Seven lines: the header plus two rows from each of three logs.
            Assert.Equal(7, lines.Length);
            Assert.Contains(DataLogTests.Row(_day, 200), lines);
            // The last record of the last log: day 2 plus one second, with temperature 210+2.
            Assert.Contains(DataLogTests.Row(_day.AddDays(2).AddSeconds(1), 212), lines);

            session.RaiseWith("DataLoggingView", "LogErase", "PrivaZo.ControllerTools.Presenters.LogEraseEventArgs", "Mode=allLogs");
            Assert.True(session.WaitFor("MessageBoxForm"));
            session.Close("MessageBoxForm");
            // CSVs are written to the session's folder, so only the seeded .dl files are counted
            // here.
            Assert.Empty(Directory.GetFiles(_standIn.Folder, "*.dl"));
            session.Close("MainView");
        }

        [Fact]
        public void MostRecentAndDateRangeDownloadsTakeTheirLogs()
        {
            var session = StartOnDataLoggingTab();

            var recent = DownloadTo(session, Path.Combine(session.Folder, "recent.csv"), "Mode=mostRecent", "FileCount=1");
            // FileCount=1 takes only LOG2, the most recent, whose rows carry 202 and 212.
            Assert.Equal(new[] { "Date,Time,Temperature,Setpoint", DataLogTests.Row(_day.AddDays(2), 202), DataLogTests.Row(_day.AddDays(2).AddSeconds(1), 212) }, recent);
            // More than there are takes them all.
            Assert.Equal(7, DownloadTo(session, Path.Combine(session.Folder, "beyond.csv"), "Mode=mostRecent", "FileCount=9").Length);

            // The range starts at the second day's log, which must be taken too.
            var range = DownloadTo(session, Path.Combine(session.Folder, "range.csv"), "Mode=dateRange",
                "DateFrom=" + _day.AddDays(1).ToString("s"), "DateTo=" + _day.AddDays(2).ToString("s"));
            // Five lines: the header and the two rows each of LOG1 and LOG2.
            Assert.Equal(5, range.Length);
            Assert.Contains(DataLogTests.Row(_day.AddDays(1), 201), range);
            Assert.DoesNotContain(DataLogTests.Row(_day, 200), range);
            session.Close("MainView");
        }

        [Fact]
        public void DateRangeEraseRemovesTheLogsOfThatRange()
        {
            var session = StartOnDataLoggingTab();

            // A range that holds no log erases none.
            session.RaiseWith("DataLoggingView", "LogErase", "PrivaZo.ControllerTools.Presenters.LogEraseEventArgs", "Mode=dateRange",
                "DateFrom=" + _day.AddDays(5).ToString("s"), "DateTo=" + _day.AddDays(6).ToString("s"));
            Assert.True(session.WaitFor("MessageBoxForm"));
            session.Close("MessageBoxForm");
            // All three logs remain after erasing a range that holds none.
            Assert.Equal(3, Directory.GetFiles(_standIn.Folder, "*.dl").Length);

            session.RaiseWith("DataLoggingView", "LogErase", "PrivaZo.ControllerTools.Presenters.LogEraseEventArgs", "Mode=dateRange",
                "DateFrom=" + _day.AddDays(1).ToString("s"), "DateTo=" + _day.AddDays(2).ToString("s"));
            Assert.True(session.WaitFor("MessageBoxForm"));
            session.Close("MessageBoxForm");
            // Erasing from day 1 to day 2 leaves only the oldest log.
            Assert.Equal(new[] { "LOG0.dl" }, Directory.GetFiles(_standIn.Folder, "*.dl").Select(Path.GetFileName));
            // The tab's count follows the erase, going from 3 to 1.
            Assert.True(StandIn.WaitFor(() => session.Read("DataLoggingView", "availableLogsTextBox.Text") == "1"));
            session.Close("MainView");
        }
    }
}
