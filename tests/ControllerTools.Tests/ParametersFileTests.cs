/*
 * Sets two parameters in a store built from the shipped configuration and writes them to a
 * temporary parameters file. The file carries the configuration's id and a name. Reading the file
 * back must give the same name and id, the same parameter ids and export values in the same order,
 * and no messages.
 */
using System;
using System.IO;
using System.Linq;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.Parameters;
using Xunit;

namespace ControllerTools.Tests
{
    public class ParametersFileTests
    {
        [Fact]
        public void ExportedParametersReadBackWithTheSameIdsAndValues()
        {
            var configuration = ConfigurationTests.LoadShipped().GetConfiguration();
            var store = new StandardParameterStore();
            store.Register(configuration.Parameters);
            Assert.True(store.Get(1).SetValue("250"));
            Assert.True(store.Get(4).SetValue("Greenhouse"));
            var exported = new[] { store.Get(1), store.Get(4) };

            // A new GUID name keeps parallel runs from sharing a file.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jcp");
            var generator = new ParametersFileGenerator();
            // The configuration id is written as the file's signature, which the reader returns as
            // Header.Signature.
            generator.Initialize(configuration.MetaData.Id.Value, "Summer", file);
            foreach (var parameter in exported)
            {
                generator.Add(parameter);
            }
            generator.GenerateFile();

            using (var reader = new ParametersFileReader())
            {
                Assert.True(reader.Open(file));
                var read = reader.Read();
                Assert.Equal("Summer", read.Header.Name);
                Assert.Equal(configuration.MetaData.Id, read.Header.Signature);
                // Ids are compared as ushort? because the reader's Parameter is nullable.
                Assert.Equal(exported.Select(p => (ushort?)p.Descriptor.Id), read.Items.Select(i => i.Parameter));
                Assert.Equal(exported.Select(p => p.ExportValue()), read.Items.Select(i => i.Value));
                Assert.Empty(read.Messages);
            }
            File.Delete(file);
        }
    }
}
