using System.Collections.Generic;
using System.IO;
using SOLNOZO;
using Xunit;

namespace BelviVo.Tests
{
    public class CommandProcessorTests
    {
        // A session as the server's sessions are: it parses each line, runs the command and sends the reply.
        private class EchoSession : CommandProcessor
        {
            public readonly List<string> Sent = new List<string>();
            public Command Last;

            public override void Run(object state)
            {
                using (var reader = new StringReader((string)state))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                        Send(Execute(line));
                }
            }

            protected override void Send(string text) => Sent.Add(text);

            protected override Reply Execute(Command command)
            {
                Last = command;
                return new Reply { Code = "200", Text = "{0} {1}" }.WithArguments(command.Name, command.Arguments.Count);
            }
        }

        [Fact]
        public void EachLineIsParsedIntoAnUpperCaseCommandWithItsArgumentsAndAnswered()
        {
            var session = new EchoSession();
            session.Run("stor a.gpx  b\nnoop");
            Assert.Equal(2, session.Sent.Count);
            Assert.StartsWith("200", session.Sent[0]);
            Assert.EndsWith("STOR 3", session.Sent[0]);
            Assert.EndsWith("NOOP 0", session.Sent[1]);
            Assert.Equal("NOOP", session.Last.Name);
            Assert.Equal("noop", session.Last.RawLine);
        }
    }
}
