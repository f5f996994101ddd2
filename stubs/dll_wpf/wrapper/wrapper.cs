// Stand-in for dll_wpf.wrapper, the maker's binding to its native param library:
// the handles that the calls take, and the param tree behind them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace dll_wpf
{
    public static partial class wrapper
    {
        const int SUCCESS = 0;
        const int ERROR = -1;

        //
        // Handles of params and logs
        //
        static readonly ConcurrentDictionary<IntPtr, object> Handles = new ConcurrentDictionary<IntPtr, object>();
        static long LastHandle = 0;

        static int CreateHandle(object target, ref IntPtr handle)
        {
            handle = new IntPtr(Interlocked.Increment(ref LastHandle));
            Handles[handle] = target;
            return SUCCESS;
        }

        static int DestroyHandle(IntPtr handle)
        {
            return Handles.TryRemove(handle, out _) ? SUCCESS : ERROR;
        }

        static T Get<T>(IntPtr handle) where T : class
        {
            return Handles.TryGetValue(handle, out var target) ? target as T : null;
        }

        //
        // A parameter: a value, or an object or array with its children and node id
        //
        class Node
        {
            public String Name;        // null for array elements and the root
            public PARAM_TYPE Type;
            public object Value;       // String, UInt32, Int64 or bool
            public List<Node> Childs;  // objects and arrays only
            public int Id = -1;        // objects and arrays only
        }

        //
        // A param: the root object (node id 0) and its objects and arrays by node id
        //
        class Doc
        {
            public readonly Dictionary<int, Node> Ids = new Dictionary<int, Node>();
            public readonly Node Root;
            int NextId = 0;

            public Doc()
            {
                Root = NewNode(null, PARAM_TYPE.OBJECT, null);
            }

            public Node NewNode(String name, PARAM_TYPE type, object value)
            {
                var node = new Node() { Name = name, Type = type, Value = value };
                if ((type == PARAM_TYPE.OBJECT) || (type == PARAM_TYPE.ARRAY))
                {
                    node.Childs = new List<Node>();
                    node.Id = NextId++;
                    Ids[node.Id] = node;
                }
                return node;
            }

            // Drops the node ids of a node and all below it
            public void Forget(Node node)
            {
                if (node.Childs == null)
                {
                    return;
                }
                Ids.Remove(node.Id);
                node.Childs.ForEach(Forget);
            }

            // The object or array with the node id, or null
            public Node Container(int node_id)
            {
                return Ids.TryGetValue(node_id, out var node) ? node : null;
            }

            public Node Child(int parent_node_id, int node_no)
            {
                var parent = Container(parent_node_id);
                if ((parent == null) || (node_no < 0) || (node_no >= parent.Childs.Count))
                {
                    return null;
                }
                return parent.Childs[node_no];
            }

            public int Add(int parent_node_id, String node_name, PARAM_TYPE type, object value, ref int node_id)
            {
                var parent = Container(parent_node_id);
                if (parent == null)
                {
                    return ERROR;
                }
                if (parent.Type == PARAM_TYPE.ARRAY)
                {
                    node_name = null;
                }
                else if (String.IsNullOrEmpty(node_name) || parent.Childs.Exists(c => c.Name == node_name))
                {
                    return ERROR;
                }
                var node = NewNode(node_name, type, value);
                parent.Childs.Add(node);
                node_id = node.Id;
                return SUCCESS;
            }
        }
    }
}
