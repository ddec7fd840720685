/*
 * Sets two controller parameters through a separate ParametersService. It then starts the program,
 * opens the live data tab and selects the first page. LiveValues sorts the results by id, so the
 * expected array is in id order. A read that fails shows its failure text. Changing a value on the
 * controller again must then show up in the refreshed page.
 */
using System;
using System.Linq;
using PrivaZo.ControllerTools.Communication;
using Xunit;

namespace ControllerTools.Tests
{
    public class LiveDataTests : IDisposable
    {
        private readonly StandIn _standIn = new StandIn();

        public void Dispose()
        {
            _standIn.Dispose();
        }

        [Fact]
        public void PageValuesAreReadAndRefreshedAndAnUnknownIdShowsItsFailure()
        {
            var controller = new ParametersService(_standIn.Discover());
            var values = DeviceServicesTests.ShippedParameters();
            values.Get(5).SetValue("21.5");
            values.Get(1).SetValue("25.5");
            // The values are set before the program starts, so the first page read already sees
            // them.
            controller.SetParameters(new[] { values.Get(5), values.Get(1) });

            var session = ProgramSession.Create(_standIn.Address, "Example.jcf");
            session.Start();
            Assert.True(session.WaitFor("MainView", "Model.Title"));
            Assert.True(StandIn.WaitFor(() => session.Read("MainView", "statusBarConnectionPanel.Text") == "Connected to Bench (0)", 20000));
            session.Act("MainView", "pagesTabControl", "select:4");
            Assert.True(session.WaitFor("LiveDataView", "Model"));
            // node:0 selects the first root node of the pages tree.
            session.Act("LiveDataView", "pagesTreeView", "node:0");

            // Run Hours (6) was never set on the controller: its read fails with InvalidParameter.
            Assert.True(StandIn.WaitFor(() => session.LiveValues().SequenceEqual(new[] { "1=25.5 C", "5=21.5 C", "6=Read Failed 2" })));

            // Only parameter 5 is changed, so the test waits for its new text alone.
            values.Get(5).SetValue("19.5");
            controller.SetParameters(new[] { values.Get(5) });
            Assert.True(StandIn.WaitFor(() => session.LiveValues().Contains("5=19.5 C")));
            session.Close("MainView");
        }
    }
}
