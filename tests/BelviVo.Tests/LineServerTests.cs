using QvxServer;
using Xunit;

namespace BelviVo.Tests
{
    public class LineServerTests
    {
        [Fact]
        public void AnswerFormatsItsArgumentsBehindTheCommandName()
        {
            var answer = new LineAnswer { CommandName = "LIST", Text = "{0} files" }.WithArgs(3);
            Assert.Equal("LIST:3 files", answer.ToString());
            Assert.Equal("QUIT", new LineAnswer { CommandName = "QUIT" }.ToString());
        }
    }
}
