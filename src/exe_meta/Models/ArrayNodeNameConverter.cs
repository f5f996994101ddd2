/*
 * Maps array element names of the form "[n]" to their integer position and back, so path walking
 * can address children of array nodes by number.
 */
using System;

namespace exe_meta.Models
{
    public class ArrayNodeNameConverter
    {
        //
        // NodeNameToNodeNo
        //
        public static int NodeNameToNodeNo(String node_name)
        {
            node_name = node_name.TrimStart(new char[]{'['});
            node_name = node_name.TrimEnd(new char[]{']'});
            int node_no;
            try
            {
                node_no = Int32.Parse(node_name);
            }
            catch (Exception)
            {
                // Text that is not an integer once the brackets are trimmed, e.g. "[abc]", gives
                // -1 instead of throwing.
                return -1;
            }
            return node_no;
        }
        
        //
        // NodeNoToNodeName
        //
        public static String NodeNoToNodeName(int node_no)
        {
            return String.Format("[{0}]", node_no);
        }

    } // class ArrayNodeNameConverter
} // namespace exe_meta.Models
