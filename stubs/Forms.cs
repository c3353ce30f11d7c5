// Stand-in for the maker's ZENLARIX.Forms library, which cannot be had: own code written from
// the callers in src/. A report is a list of messages with their kind.
using System.Collections.Generic;

namespace ZENLARIX.Forms
{
    public class ReportItem
    {
        public enum MessageType { Error, Warning }

        public ReportItem(string message, MessageType type)
        {
            Message = message;
            Type = type;
        }

        public string Message { get; private set; }
        public MessageType Type { get; private set; }

        public override string ToString()
        {
            return Type + ": " + Message;
        }
    }

    public class ReportCollection : List<ReportItem>
    {
    }
}
