using System.Collections.Generic;
using System.IO;
using Imaging;
using Xunit;

namespace BelviVo.Tests
{
    public class ConnectionBaseTests
    {
        // A session as the FTP server's sessions are: it parses each line, runs the command and sends the reply.
        private class EchoSession : ConnectionBase
        {
            public readonly List<string> Sent = new List<string>();
            public ParsedCommand Last;

            public override void ReceiveData(object data)
            {
                using (var reader = new StringReader((string)data))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                        SendMessage(ProcessLine(line));
                }
            }

            protected override void WriteLine2(string s) => Sent.Add(s);

            protected override FormattedMessage HandleCommand(ParsedCommand command)
            {
                Last = command;
                var reply = new FormattedMessage { Text = "{0} {1}" };
                reply.SetMessage("200");
                return reply.WithArguments(command.GetVerb(), command.GetArguments().Count);
            }
        }

        [Fact]
        public void EachLineIsParsedIntoAnUpperCaseCommandWithItsArgumentsAndAnswered()
        {
            var session = new EchoSession();
            session.ReceiveData("stor a.gpx  b\nnoop");
            Assert.Equal(2, session.Sent.Count);
            Assert.StartsWith("200", session.Sent[0]);
            Assert.EndsWith("STOR 3", session.Sent[0]);
            Assert.EndsWith("NOOP 0", session.Sent[1]);
            Assert.Equal("NOOP", session.Last.GetVerb());
            Assert.Equal("noop", session.Last.GetLine());
        }
    }
}
