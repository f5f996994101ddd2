/*
 * Implements the parameter-tree contract by forwarding each call to native wrapper functions on
 * one opaque parameter handle. It turns their status codes (0 for success) into -1, 0, null or
 * false. Paths are walked one segment at a time from root id 0. Under an ordinary parent a segment
 * is looked up by name; under an array parent it is parsed as an "[n]" index. Values cross the
 * boundary as the IValue classes, and the numeric type tag each one reports chooses which typed
 * wrapper call is used. The only state is the handle given to the constructor.
 */
using System;
using dll_wpf;

namespace exe_meta.Models
{
    public class NoSchema : ISchema
    {
        //
        // IntPtr to ParamModel
        //
        protected IntPtr Param { get; set; } = IntPtr.Zero;
        
        //
        // ctor
        //
        public NoSchema(IntPtr param)
        {
            // Every method passes this handle to the wrapper unchanged, without checking it first.
            Param = param;
        }
        
        //
        // RootNodeName
        //
        virtual public String RootNodeName()
        {
            // Fixed display name for the root, which path lookups treat as id 0 and reach with an
            // empty path.
            return "Parameters";
        }
        
        //
        // GetNodeId
        //
        virtual public int GetNodeId(String node_path)
        {
            // The walk starts at id 0, the root, so an empty path resolves to the root itself.
            int parent_node_id = 0;
            // Records whether the node just visited is an array, because array children are found
            // by index rather than by name.
            bool parent_is_array = false;

            // "Parameters" is all you have
            if ((node_path == null) || (node_path.Length == 0))
            {
                return parent_node_id;
            }
            char[] delim = { '/' };
            // Leading slashes are removed so "/a/b" and "a/b" split alike. A doubled or trailing
            // slash still yields an empty segment, which is looked up like any other name.
            node_path = node_path.TrimStart(delim);
            String[] node_names = node_path.Split(delim);
            foreach (String node_name in node_names)
            {
                int node_no = 0;
                int node_id = 0;

                // Node number
                if (parent_is_array)
                {
                    // Under an array parent the segment must read "[n]". A malformed one gives -1,
                    // which is passed on to the id lookup below rather than rejected here.
                    node_no = ArrayNodeNameConverter.NodeNameToNodeNo(node_name);
                }
                else if (wrapper.Param.scePubToolsParamGetNodeNo(Param, parent_node_id, node_name, ref node_no) != 0)
                {
                    return -1;
                }

                // Node ID
                if (wrapper.Param.scePubToolsParamGetNodeId(Param, parent_node_id, node_no, ref node_id) != 0)
                {
                    return -1;
                }

                // Value type
                UInt16 vt = (UInt16)PARAM_TYPE.UNKNOWN;
                // The type of the child just found decides how the next segment is resolved.
                if (wrapper.Param.scePubToolsParamGetValueType(Param, parent_node_id, node_no, ref vt) != 0)
                {
                    return -1;
                }
                parent_is_array = (vt == (UInt16)PARAM_TYPE.ARRAY);

                // Next node
                parent_node_id = node_id;
            }
            // Example: "a/[2]" finds child "a" of the root, sees that it is an array, then takes
            // element 2 and returns that element's id. Any failed wrapper call returns -1 at once.
            return parent_node_id;
        }
        
        //
        // GetNodeNo
        //
        virtual public int GetNodeNo(String node_path, ref int parent_node_id)
        {
            int node_no = 0;
            int node_id = 0;
            // The out parameter is reset first, so an empty path leaves it at 0. After a full walk
            // it holds the id of the last segment's parent.
            parent_node_id = 0;
            bool parent_is_array = false;

            // Terrible
            if ((node_path == null) || (node_path.Length == 0))
            {
                // Unlike GetNodeId, an empty path is an error here, because the root has no
                // position under any parent.
                return -1;
            }
            char[] delim = { '/' };
            node_path = node_path.TrimStart(delim);
            String[] node_names = node_path.Split(delim);
            // Counts the segments entered, so that leaving the loop early can be told apart from a
            // complete walk.
            int name_count = 0;
            foreach (String node_name in node_names)
            {
                ++name_count;
                // The previous segment's id becomes this segment's parent; on the first pass
                // node_id is still 0, the root.
                parent_node_id = node_id;

                // See.. the answer cannot be determined without the parent's ID..
                if (parent_is_array)
                {
                    node_no = ArrayNodeNameConverter.NodeNameToNodeNo(node_name);
                }
                else if (wrapper.Param.scePubToolsParamGetNodeNo(Param, parent_node_id, node_name, ref node_no) != 0)
                {
                    return -1;
                }

                // Next node
                if (wrapper.Param.scePubToolsParamGetNodeId(Param, parent_node_id, node_no, ref node_id) != 0)
                {
                    // A failed id or type lookup breaks out of the loop. On the final segment that
                    // segment still counts as reached, so its number is returned. On an earlier
                    // segment the count check below turns the result into -1.
                    break;
                }

                // Value type
                UInt16 vt = (UInt16)PARAM_TYPE.UNKNOWN;
                if (wrapper.Param.scePubToolsParamGetValueType(Param, parent_node_id, node_no, ref vt) != 0)
                {
                    break;
                }
                parent_is_array = (vt == (UInt16)PARAM_TYPE.ARRAY);
            }

            // return -1 also if node_path was wrong at some level in the middle
            if (name_count != node_names.Length)
            {
                return -1;
            }
            // Example: "a/b" returns b's position under a, with parent_node_id set to a's id.
            return node_no;
        }
        
        //
        // GetNumNodes
        //
        virtual public int GetNumNodes(int parent_node_id)
        {
            int num_nodes = 0;
            if (wrapper.Param.scePubToolsParamGetNumNodes(Param, parent_node_id, ref num_nodes) != 0)
            {
                // Failure is reported as 0 children, the same result as an empty parent.
                return 0;
            }
            return num_nodes;
        }
        
        //
        // GetNodeName
        //
        virtual public String GetNodeName(int parent_node_id, int node_no)
        {
            // Capacity handed to the wrapper for the name it writes back. Null is returned if the
            // call reports failure.
            int size = 256;
            String node_name = null;
            if (wrapper.Param.scePubToolsParamGetNodeName(Param, parent_node_id, node_no, ref node_name, size) != 0)
            {
                return null;
            }
            return node_name;
        }
        
        //
        // SetNodeName
        //
        virtual public bool SetNodeName(int parent_node_id, int node_no, String node_name)
        {
            // A nonzero wrapper status becomes false here, as in every other setter in this class.
            if (wrapper.Param.scePubToolsParamSetNodeName(Param, parent_node_id, node_no, node_name) != 0)
            {
                return false;
            }
            return true;
        }
        
        //
        // GetNodeId
        //
        virtual public int GetNodeId(int parent_node_id, int node_no)
        {
            int node_id = 0;
            if (wrapper.Param.scePubToolsParamGetNodeId(Param, parent_node_id, node_no, ref node_id) != 0)
            {
                // -1 marks failure because 0 is a real id, the root's.
                return -1;
            }
            return node_id;
        }
        
        //
        // GetNodeNo
        //
        virtual public int GetNodeNo(int parent_node_id, String node_name)
        {
            int node_no = 0;
            if (wrapper.Param.scePubToolsParamGetNodeNo(Param, parent_node_id, node_name, ref node_no) != 0)
            {
                // -1 is returned whenever the wrapper reports that the name could not be resolved
                // under this parent.
                return -1;
            }
            return node_no;
        }
        
        //
        // GetValue / get data specified with parent_node_id, node_no
        //
        virtual public IValue GetValue(int parent_node_id, int node_no)
        {
            // Stays null for any type tag not matched below, so an unknown type returns null, the
            // same as a failure.
            IValue value = null;

            // Value type
            UInt16 vt = (UInt16)PARAM_TYPE.UNKNOWN;
            if (wrapper.Param.scePubToolsParamGetValueType(Param, parent_node_id, node_no, ref vt) != 0)
            {
                return null;
            }
            
            // Value type: str
            if (vt == (UInt16)PARAM_TYPE.STR)
            {
                // Size
                int size = 0;
                // The string length is queried first and then passed as the capacity for the read
                // that follows.
                if (wrapper.Param.scePubToolsParamGetValueStrSize(Param, parent_node_id, node_no, ref size) != 0)
                {
                    return null;
                }
                // Value
                String param_value = null;
                // A failed read leaves value null, which gives the same outcome as the early
                // returns in the other branches.
                if (wrapper.Param.scePubToolsParamGetValueStr(Param, parent_node_id, node_no, ref param_value, size) == 0)
                {
                    value = new ValueStr();
                    ((ValueStr)value).Value = param_value;
                }
            }
            
            // Value type: ui32
            else if (vt == (UInt16)PARAM_TYPE.UI32)
            {
                // Value
                UInt32 param_value = 0;
                if (wrapper.Param.scePubToolsParamGetValueUi32(Param, parent_node_id, node_no, ref param_value) != 0)
                {
                    return null;
                }
                value = new ValueUi32();
                ((ValueUi32)value).Value = param_value;
            }
            
            // Value type: si64
            else if (vt == (UInt16)PARAM_TYPE.SI64)
            {
                // Value
                long param_value = 0;
                if (wrapper.Param.scePubToolsParamGetValueSi64(Param, parent_node_id, node_no, ref param_value) != 0)
                {
                    return null;
                }
                value = new ValueSi64();
                ((ValueSi64)value).Value = param_value;
            }
            
            // Value type: bool
            else if (vt == (UInt16)PARAM_TYPE.BOOL)
            {
                // Value
                int param_value = 0;
                if (wrapper.Param.scePubToolsParamGetValueBool(Param, parent_node_id, node_no, ref param_value) != 0)
                {
                    return null;
                }
                // The wrapper exchanges booleans as int; any nonzero value reads as true.
                value = new ValueBool();
                ((ValueBool)value).Value = (param_value != 0);
            }
            
            // Value type: null
            else if (vt == (UInt16)PARAM_TYPE.NULL)
            {
                value = new ValueNull();
            }
            
            // Value type: array
            else if (vt == (UInt16)PARAM_TYPE.ARRAY)
            {
                // Array and object nodes carry no payload here; their contents are separate child
                // nodes reached through node ids.
                value = new ValueArray();
            }

            // Value type: object
            else if (vt == (UInt16)PARAM_TYPE.OBJECT)
            {
                value = new ValueObject();
            }

            // Done
            return value;
        }
        
        //
        // SetValue / set data specified with parent_node_id, node_no
        //
        virtual public bool SetValue(int parent_node_id, int node_no, IValue value)
        {
            // Dispatches on the value's type tag and casts to the class that carries that tag. A
            // null value is rejected before any wrapper call.
            if (value == null)
            {
                return false;
            }
            if (value.ValueType == (UInt16)PARAM_TYPE.STR)
            {
                if (wrapper.Param.scePubToolsParamSetValueStr(Param, parent_node_id, node_no, ((ValueStr)value).Value) != 0)
                {
                    return false;
                }
                return true;
            }
            else if (value.ValueType == (UInt16)PARAM_TYPE.UI32)
            {
                if (wrapper.Param.scePubToolsParamSetValueUi32(Param, parent_node_id, node_no, ((ValueUi32)value).Value) != 0)
                {
                    return false;
                }
                return true;
            }
            else if (value.ValueType == (UInt16)PARAM_TYPE.SI64)
            {
                if (wrapper.Param.scePubToolsParamSetValueSi64(Param, parent_node_id, node_no, ((ValueSi64)value).Value) != 0)
                {
                    return false;
                }
                return true;
            }
            else if (value.ValueType == (UInt16)PARAM_TYPE.BOOL)
            {
                // Booleans are sent to the wrapper as 1 or 0.
                if (wrapper.Param.scePubToolsParamSetValueBool(Param, parent_node_id, node_no, (((ValueBool)value).Value ? 1 : 0)) != 0)
                {
                    return false;
                }
                return true;
            }
            else if (value.ValueType == (UInt16)PARAM_TYPE.NULL)
            {
                if (wrapper.Param.scePubToolsParamSetValueNull(Param, parent_node_id, node_no) != 0)
                {
                    return false;
                }
                return true;
            }
            // Array, object and unknown tags cannot be set here and return false. Containers are
            // created only through AddNode.
            return false;
        }
        
        //
        // AddNode
        //
        virtual public bool AddNode(int parent_node_id, String node_name, IValue value)
        {
            // Creates a named child under the parent, choosing the typed add call by the value's
            // tag. The value's payload becomes the new node's initial content.
            if (value == null)
            {
                return false;
            }
            if (value.ValueType == (UInt16)PARAM_TYPE.STR)
            {
                if (wrapper.Param.scePubToolsParamAddStr(Param, parent_node_id, node_name, ((ValueStr)value).Value) != 0)
                {
                    return false;
                }
                return true;
            }
            else if (value.ValueType == (UInt16)PARAM_TYPE.UI32)
            {
                if (wrapper.Param.scePubToolsParamAddUi32(Param, parent_node_id, node_name, ((ValueUi32)value).Value) != 0)
                {
                    return false;
                }
                return true;
            }
            else if (value.ValueType == (UInt16)PARAM_TYPE.SI64)
            {
                if (wrapper.Param.scePubToolsParamAddSi64(Param, parent_node_id, node_name, ((ValueSi64)value).Value) != 0)
                {
                    return false;
                }
                return true;
            }
            else if (value.ValueType == (UInt16)PARAM_TYPE.BOOL)
            {
                if (wrapper.Param.scePubToolsParamAddBool(Param, parent_node_id, node_name, (((ValueBool)value).Value ? 1 : 0)) != 0)
                {
                    return false;
                }
                return true;
            }
            else if (value.ValueType == (UInt16)PARAM_TYPE.NULL)
            {
                if (wrapper.Param.scePubToolsParamAddNull(Param, parent_node_id, node_name) != 0)
                {
                    return false;
                }
                return true;
            }
            else if (value.ValueType == (UInt16)PARAM_TYPE.ARRAY)
            {
                int node_id = 0;
                // The new container's id is written to node_id but not returned; only success or
                // failure reaches the caller.
                if (wrapper.Param.scePubToolsParamAddArray(Param, parent_node_id, node_name, ref node_id) != 0)
                {
                    return false;
                }
                return true;
            }
            else if (value.ValueType == (UInt16)PARAM_TYPE.OBJECT)
            {
                int node_id = 0;
                if (wrapper.Param.scePubToolsParamAddObject(Param, parent_node_id, node_name, ref node_id) != 0)
                {
                    return false;
                }
                return true;
            }
            // An unrecognised tag adds nothing and returns false.
            return false;
        }
        
        //
        // RemoveNode
        //
        virtual public bool RemoveNode(int parent_node_id, int node_no)
        {
            // The wrapper status is reduced to true or false, as in the other mutators.
            if (wrapper.Param.scePubToolsParamRemove(Param, parent_node_id, node_no) != 0)
            {
                return false;
            }
            return true;
        }
        
        //
        // RenumberNode
        //
        virtual public bool RenumberNode(int parent_node_id, int node_no, int new_node_no)
        {
            // Both positions are passed straight to the wrapper; only success or failure comes
            // back.
            if (wrapper.Param.scePubToolsParamRenumber(Param, parent_node_id, node_no, new_node_no) != 0)
            {
                return false;
            }
            return true;
        }

    } // class NoSchema
} // namespace exe_meta.Models
