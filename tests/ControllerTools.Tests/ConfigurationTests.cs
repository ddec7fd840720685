/*
 * Loads the Example.jcf file that ships with the program and checks what it declares: titles,
 * enable flags, connection settings, the parameter tree, data pages and the logging list. It then
 * registers the parameters in a StandardParameterStore. A second test writes a configuration that
 * has no id attribute and expects loading to throw. The other test classes use LoadShipped as
 * their source of parameter definitions.
 */
using System;
using System.IO;
using System.Linq;
using PrivaZo.ControllerTools.Common.Configuration;
using PrivaZo.ControllerTools.Common.Parameters;
using Xunit;

namespace ControllerTools.Tests
{
    public class ConfigurationTests
    {
        internal static FileConfigurationService LoadShipped()
        {
            var service = new FileConfigurationService(new XmlConfigurationParser());
            // The file is found next to the test assembly's base directory, so Example.jcf must
            // sit in the output folder. GetConfiguration and the Get* methods are called only
            // after this load.
            service.LoadConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.jcf"));
            return service;
        }

        [Fact]
        public void ShippedConfigurationLoadsWithItsSectionsAndRegistersOneInstancePerParameter()
        {
            var service = LoadShipped();
            var configuration = service.GetConfiguration();

            Assert.Equal("ControllerTools - Example Controller", service.GetWindowTitle());
            Assert.Equal("Example Controller", service.GetConfigurationDescription());
            Assert.True(service.GetEnableParameters() && service.GetEnableDateTime() && service.GetEnableFiles()
                        && service.GetEnableLiveData() && service.GetEnableDataLogging() && service.GetEnableChangeConfiguration());
            Assert.NotNull(service.GetLogo());
            Assert.False(configuration.ConnectionSettings.EnableJ1939);
            Assert.Equal("127.0.0.1", configuration.ConnectionSettings.Wifi.Address);

            // Single requires exactly one root in the parameters section. Its Categories are then
            // indexed by position, so Settings must stay first and Status second.
            var root = configuration.Parameters.Single();
            Assert.Equal(new[] { "Settings", "Status" }, root.Categories.Select(c => c.Name));
            Assert.IsType<EnumerationParameterDescriptor>(root.Categories[0].Parameters.Single(p => p.Id == 3));
            Assert.Equal("StandIn", root.Categories[1].Parameters.Single(p => p.Id == 7).TargetDevice);
            Assert.False(root.Categories[1].Parameters.Single(p => p.Id == 6).IncludeInList);

            Assert.Equal(new[] { "Overview", "Settings" }, service.GetDataPagesList().Select(p => p.Title));
            // Index 1 must exist, so the Overview page needs at least two parameters, and the
            // second of them has a null Name.
            Assert.Null(service.GetDataPagesList().First().Parameters[1].Name);
            Assert.Equal(new[] { "Temperature", "Setpoint" }, service.GetDataLoggingList().Select(l => l.Name));

            var store = new StandardParameterStore();
            store.Register(configuration.Parameters);
            // The expected count adds the root's own parameters to those of every category. For
            // example, 2 at the root plus categories of 3 and 4 gives 9. Matching GetAll shows
            // that Register walks the whole tree and makes one parameter per descriptor.
            var descriptorCount = root.Parameters.Count + root.Categories.Sum(c => c.Parameters.Count);
            Assert.Equal(descriptorCount, store.GetAll().Count);
            Assert.IsType<NumericParameter>(store.Get(1));
        }

        [Fact]
        public void ConfigurationWithoutIdIsRefused()
        {
            // GetTempFileName creates an empty file and returns its path. The written root element
            // has a name but no id, which the loader must refuse.
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<controllerToolsConfiguration name=\"x\"><parameters /></controllerToolsConfiguration>");
            var service = new FileConfigurationService(new XmlConfigurationParser());

            var error = Assert.Throws<InvalidConfigurationException>(() => service.LoadConfiguration(file));
            Assert.Contains("id attribute", error.Message);
            File.Delete(file);
        }
    }
}
