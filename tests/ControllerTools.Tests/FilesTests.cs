using System;
using System.IO;
using System.Linq;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.FileOperations;
using Xunit;

namespace ControllerTools.Tests
{
    public class FilesTests : IDisposable
    {
        private readonly StandIn _standIn = new StandIn();

        public void Dispose()
        {
            _standIn.Dispose();
        }

        private ProgramSession StartOnFilesTab()
        {
            var session = ProgramSession.Create(_standIn.Address, "Example.jcf");
            session.Start();
            Assert.True(session.WaitFor("MainView", "Model.Title"));
            Assert.True(StandIn.WaitFor(() => session.Read("MainView", "statusBarConnectionPanel.Text") == "Connected to Bench (0)", 20000));
            session.Act("MainView", "pagesTabControl", "select:3");
            return session;
        }

        /// <summary>
        /// Read joins the list items with newlines, so a file name can be found with Contains. The
        /// result is null while the view is not found.
        /// </summary>
        private static string Listed(ProgramSession session)
        {
            return session.Read("FileOperationsView", "filesListView.Items");
        }

        [Fact]
        public void FilesAreListedUploadedDownloadedAndDeleted()
        {
            // The values repeat every 251 bytes, which is not a power of two, so a chunk copied to
            // the wrong offset does not match.
            var content = Enumerable.Range(0, 4000).Select(i => (byte)(i % 251)).ToArray();
            File.WriteAllBytes(Path.Combine(_standIn.Folder, "log.bin"), content);
            var session = StartOnFilesTab();
            Assert.True(StandIn.WaitFor(() => (Listed(session) ?? string.Empty).Contains("log.bin")));

            var upload = Path.Combine(session.Folder, "upload.txt");
            File.WriteAllText(upload, "uploaded from the host");
            session.RaiseWith("FileOperationsView", "FileUploadRequested", "PrivaZo.ControllerTools.Presenters.FileUploadEventArgs", "FilePath=" + upload);
            Assert.True(StandIn.WaitFor(() => (Listed(session) ?? string.Empty).Contains("upload.txt")));
            Assert.Equal("uploaded from the host", File.ReadAllText(Path.Combine(_standIn.Folder, "upload.txt")));

            var copy = Path.Combine(session.Folder, "copy.bin");
            // FileSize is 4000, the same as content.Length.
            session.RaiseWith("FileOperationsView", "FileDownloadRequested", "PrivaZo.ControllerTools.Presenters.FileDownloadEventArgs", "FilePathOnDevice=log.bin", "FilePathOnHost=" + copy, "FileSize=4000");
            Assert.True(StandIn.WaitFor(() =>
            {
                // Polls the host copy until it can be read and matches, because the download
                // finishes in the background.
                try
                {
                    return File.ReadAllBytes(copy).SequenceEqual(content);
                }
                catch (IOException)
                {
                    // Not written yet, or still open for writing.
                    return false;
                }
            }));

            session.RaiseWith("FileOperationsView", "FileRemoveRequested", "PrivaZo.ControllerTools.Presenters.FileRemoveEventArgs", "FilePath=log.bin");
            Assert.True(StandIn.WaitFor(() => !Listed(session).Contains("log.bin")));
            Assert.False(File.Exists(Path.Combine(_standIn.Folder, "log.bin")));
            session.Close("MainView");
        }

        [Fact]
        public void NamesOverThirtyTwoCharactersAreRefused()
        {
            var session = StartOnFilesTab();
            // The base name is 33 characters, one over the limit; ".txt" brings it to 37.
            var upload = Path.Combine(session.Folder, new string('n', 33) + ".txt");
            File.WriteAllText(upload, "too long");

            session.RaiseWith("FileOperationsView", "FileUploadRequested", "PrivaZo.ControllerTools.Presenters.FileUploadEventArgs", "FilePath=" + upload);

            Assert.True(session.WaitFor("MessageBoxForm"));
            Assert.Empty(Directory.GetFiles(_standIn.Folder));
            // The message box is closed before the main view it belongs to.
            session.Close("MessageBoxForm");
            session.Close("MainView");
        }

        [Fact]
        public void ListingEntryWithoutTerminatorEndsTheListing()
        {
            // The reply holds one complete entry named "a", followed by "bc" with no terminator.
            var reply = PacketTests.Reply(21, new byte[] { 0, 0, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }
                .Concat(new byte[] { (byte)'a', 0, 5, 0, 0, 0, 0x21, 0x5A, 0x10, 0x60 })
                .Concat(new byte[] { (byte)'b', (byte)'c' }).ToArray());
            // The frame after the payload must not supply the missing terminator.
            var bytes = reply.GetCompletePortion().ToArray();
            // The packet is sized to exactly the frame's bytes, so nothing past the payload is
            // there to read.
            var packet = new Packet(0, bytes.Length);
            packet.SetData(bytes);

            var listing = DirectoryListingParser.GetDirectoryListing(packet);

            // Single() also checks that the unterminated "bc" produced no entry.
            Assert.Equal("a", listing.Single().Name);
            Assert.Equal(5u, listing[0].Size);
        }
    }
}
