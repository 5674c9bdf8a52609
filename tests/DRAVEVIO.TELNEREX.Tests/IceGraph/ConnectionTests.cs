/*
 * Checks the graph connection model. Building a connection registers it on both connectors and
 * pushes the output's value to the input on every change, null included. An input with several
 * connections joins their values once each has one. A wrong direction, a mismatched connector type
 * and a second connection to a single input are refused. Detaching clears both ends and stops the
 * flow of values.
 */
namespace DRAVEVIO.TELNEREX.Tests.IceGraph
{
    using System;
    using Cydevik.IceGraph.Core.DataModel;
    using Cydevik.IceGraph.Default.DataModel.Impl;
    using DRAVEVIO.TELNEREX.Model.Mapping.Impl;
    using Xunit;

    public class ConnectionTests
    {
        [Fact]
        public void ConnectionAttachesToBothEndsAndCarriesTheValue()
        {
            var output = new OutputConnector(ConnectorType.Value, "out") { Value = "1" };
            var input = new InputConnector(ConnectorType.Value, "in");

            // Construction alone attaches the connection and copies the current value; there is no
            // separate attach call.
            var connection = new SimpleConnection(output, input);

            Assert.Same(connection, Assert.Single(output.OutputConnections));
            Assert.Same(connection, Assert.Single(input.InputConnections));
            Assert.Equal("1", input.Value);
            output.Value = null;
            Assert.Null(input.Value);
            output.Value = "42";
            Assert.Equal("42", input.Value);
        }

        [Fact]
        public void AnInputWithSeveralConnectionsJoinsTheirValuesOnceAllHaveOne()
        {
            var first = new OutputConnector(ConnectorType.Value, "a") { Value = "1" };
            var second = new OutputConnector(ConnectorType.Value, "b");
            var input = new MultipleInputValuesConnector(ConnectorType.Value, "in", null);

            new SimpleConnection(first, input);
            new SimpleConnection(second, input);
            // With b still null, the joined value stays null rather than holding a partial "1".
            Assert.Null(input.Value);

            second.Value = "2";
            // The values join in connection order with commas: "1" and "2" give "1,2".
            Assert.Equal("1,2", input.Value);
        }

        [Fact]
        public void ConnectorsRefuseWrongDirectionTypeAndASecondInput()
        {
            var output = new OutputConnector(ConnectorType.Value, "out");
            var events = new OutputConnector(ConnectorType.Event, "event");
            var input = new InputConnector(ConnectorType.Value, "in");

            // An input as source and an output as destination is refused.
            Assert.Throws<InvalidOperationException>(() => new SimpleConnection(input, output));
            // An Event output cannot feed a Value input.
            Assert.Throws<InvalidOperationException>(() => new SimpleConnection(events, input));
            new SimpleConnection(output, input);
            // A plain InputConnector takes only one connection, so the second one throws.
            Assert.Throws<InvalidOperationException>(() => new SimpleConnection(new OutputConnector(ConnectorType.Value, "other"), input));
        }

        [Fact]
        public void DetachClearsTheEndsAndStopsTheValue()
        {
            var output = new OutputConnector(ConnectorType.Value, "out") { Value = "-3" };
            var input = new InputConnector(ConnectorType.Value, "in");
            var connection = new SimpleConnection(output, input);
            string changing = null;
            connection.PropertyChanging += (s, e) => changing = e.PropertyName;

            input.DetachConnection(connection);
            output.DetachConnection(connection);

            // The output's detach runs last and announces the change of Source.
            Assert.Equal("Source", changing);
            Assert.Null(connection.Source);
            Assert.Null(connection.Destination);
            Assert.Empty(input.InputConnections);
            Assert.Empty(output.OutputConnections);
            output.Value = "7";
            Assert.Null(input.Value);
            // Detaching a connection the input no longer holds throws ArgumentException.
            Assert.Throws<ArgumentException>(() => input.DetachConnection(connection));
        }
    }
}
