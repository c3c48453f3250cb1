/*
 * Base for a line-oriented text command server. An incoming line is split into a LineRequest by
 * OnStartRequest and passed to the subclass's OnRequest, and the resulting LineAnswer is rendered
 * by ToString and written out through the abstract Send. Subclasses implement Start and can use
 * the protected client, stream, endpoint and name slots. Stream copy helpers move either raw bytes
 * or characters re-encoded on output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net.Sockets;
using System.Net;

namespace QvxServer
{
    public class LineAnswer
    {
        public string CommandName { get; set; }
        public string Text { get; set; }
        public bool HasArgs { get; set; }
        public List<object> Args { get; set; } = new List<object>();

        public System.Globalization.CultureInfo Culture { get; set; }

        public System.Resources.ResourceManager RM { get; set; }

        /// <summary>
        /// Replaces any earlier arguments rather than appending, and returns the same instance so
        /// calls can be chained.
        /// </summary>
        public LineAnswer WithArgs(params object[] data)
        {
            Args.Clear(); Args.AddRange(data);
            return this;
        }
        public LineAnswer WithCulture(System.Globalization.CultureInfo value)
        {
            Culture = value;  return this;
        }
        /// <summary>
        /// When RM is set, Text is a resource key looked up in Culture; otherwise Text is the
        /// format string itself. For example, CommandName "OK", Text "{0} rows" and Args [3] give
        /// "OK:3 rows". With neither RM nor Text, only CommandName is returned, with no colon.
        /// </summary>
        public override string ToString()
        {
            // A null Culture is stored permanently as the current culture, so later culture
            // changes no longer apply to this answer.
            if (Culture == null) Culture = System.Globalization.CultureInfo.CurrentCulture;
            if (RM != null) return CommandName + ':' + string.Format(Culture, RM.GetString(Text, Culture), Args.ToArray());
            if (Text != null) return CommandName + ':' + string.Format(Culture, Text, Args.ToArray());
            return CommandName;
        }
    }
    public class LineRequest
    {
        public string FirstWord { get; set; }
        public List<string> Words { get; set; }

        public string Text { get; set; }
        public string ArgumentString { get; set; }



    }
    public abstract class LineServer
    {
        private System.Net.Sockets.TcpClient client = null;

        protected System.Net.Sockets.TcpClient Client { get { return client; } set { client = value; } }




        private NetworkStream netStream = null;

        protected NetworkStream NetStream { get { return netStream; } set { netStream = value; } }







        private IPEndPoint endPoint = null;

        protected IPEndPoint EndPoint { get { return endPoint; } set { endPoint = value; } }








        private string name = null;

        protected string Name { get { return name; } set { name = value; } }





        /// <summary>
        /// Parses and dispatches only; sending the answer is left to SendController.
        /// </summary>
        protected virtual LineAnswer Request(string AText)
        {
            var Answer = OnRequest(OnStartRequest(AText));
            return Answer;
        }
        protected virtual void SendController(LineAnswer Answer)
        {
            Send(Answer.ToString());
        }

        protected abstract void Send(string AText);
        protected abstract LineAnswer OnRequest(LineRequest ARequest);

        protected virtual LineRequest OnStartRequest(string Text)
        {
            var Result = new LineRequest() ;
            Result.Text = Text;
            // Splits on single spaces, so "get  a" yields FirstWord "GET", Words ["", "a"] and
            // ArgumentString " a".
            var W = Text.Split(' '); 

            Result.Words = new List<string>(W.Skip(1));
            Result.FirstWord = W[0].ToUpperInvariant();
            Result.ArgumentString = string.Join(" ", W.Skip(1));
            return Result;
        }
        public abstract void Start(object para);
        /// <summary>
        /// Empty hook for subclasses to override.
        /// </summary>
        protected virtual void StopCallBack()
        {
            ; 

        }
        protected virtual void StartCallBack(LineRequest ARequest)
        {
            ;
        }
        protected virtual long StreamCopy(Stream input, Stream output, int bufferSize)
        {
            long Result = 0;
            int read;
            byte[] buffer = new byte[bufferSize];
            // Read returns 0 only at end of stream, so the loop copies everything and returns the
            // byte count.
            while ( (read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
                Result += read;
            }
            return Result;
        }
        protected virtual long StreamCopy(Stream input, Stream output,  int bufferSize, System.Text.Encoding encoding)
        {
            int read; long Result = 0;
            char[] buffer = new char[bufferSize];
            // Disposing the reader and writer also closes both input and output, and the returned
            // count is in characters, not bytes.
            using (var reader = new StreamReader(input))
            {
                using (var writer = new StreamWriter(output, encoding))
                {
                    while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        writer.Write(buffer, 0, read);
                        Result += read;
                    }
                }
            }
            return Result;
        }

    }


}
