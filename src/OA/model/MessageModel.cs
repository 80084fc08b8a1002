/*
 * Holds one message as a set of public string fields; Clone gives a shallow memberwise copy whose
 * string references are shared with the original.
 */
using System;

namespace IMClient.OA.model
{
    public class MessageModel:ICloneable 
    {
        public String t;
        public String from;
        public String from_;
        public String dvc;
        public String to;
        public String c;
        public String time;
        public String fs;
        public String ff;
        public String msgId;
        public String grp;

        public Object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
