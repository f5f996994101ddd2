// Stand-in for dll_wpf.wrapper.Param, the maker's binding to its native param library:
// a JSON parameter file behind an IntPtr handle. Every call returns 0 on success.
using System;
using System.IO;
using System.Text;
using System.Text.Json;

namespace dll_wpf
{
    public static partial class wrapper
    {
        public static class Param
        {
            public static int scePubToolsParamCreate(ref IntPtr param)
            {
                return CreateHandle(new Doc(), ref param);
            }

            public static int scePubToolsParamDestroy(IntPtr param)
            {
                return DestroyHandle(param);
            }

            //
            // Load / a JSON file whose root is an object, numbers integers
            //
            public static int scePubToolsParamLoad(IntPtr param, String path)
            {
                if (Get<Doc>(param) == null)
                {
                    return ERROR;
                }
                var doc = new Doc();
                try
                {
                    using (var json = JsonDocument.Parse(File.ReadAllBytes(path)))
                    {
                        if (json.RootElement.ValueKind != JsonValueKind.Object)
                        {
                            return ERROR;
                        }
                        foreach (var member in json.RootElement.EnumerateObject())
                        {
                            if (Load(doc, doc.Root.Id, member.Name, member.Value) != SUCCESS)
                            {
                                return ERROR;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    return ERROR;
                }
                Handles[param] = doc;
                return SUCCESS;
            }

            static int Load(Doc doc, int parent_node_id, String node_name, JsonElement element)
            {
                int node_id = -1;
                switch (element.ValueKind)
                {
                    case JsonValueKind.Object:
                        if (doc.Add(parent_node_id, node_name, PARAM_TYPE.OBJECT, null, ref node_id) != SUCCESS)
                        {
                            return ERROR;
                        }
                        foreach (var member in element.EnumerateObject())
                        {
                            if (Load(doc, node_id, member.Name, member.Value) != SUCCESS)
                            {
                                return ERROR;
                            }
                        }
                        return SUCCESS;
                    case JsonValueKind.Array:
                        if (doc.Add(parent_node_id, node_name, PARAM_TYPE.ARRAY, null, ref node_id) != SUCCESS)
                        {
                            return ERROR;
                        }
                        foreach (var item in element.EnumerateArray())
                        {
                            if (Load(doc, node_id, null, item) != SUCCESS)
                            {
                                return ERROR;
                            }
                        }
                        return SUCCESS;
                    case JsonValueKind.String:
                        return doc.Add(parent_node_id, node_name, PARAM_TYPE.STR, element.GetString(), ref node_id);
                    case JsonValueKind.Number:
                        if (element.TryGetUInt32(out var ui32))
                        {
                            return doc.Add(parent_node_id, node_name, PARAM_TYPE.UI32, ui32, ref node_id);
                        }
                        if (element.TryGetInt64(out var si64))
                        {
                            return doc.Add(parent_node_id, node_name, PARAM_TYPE.SI64, si64, ref node_id);
                        }
                        return ERROR;
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        return doc.Add(parent_node_id, node_name, PARAM_TYPE.BOOL, element.GetBoolean(), ref node_id);
                    default:
                        return doc.Add(parent_node_id, node_name, PARAM_TYPE.NULL, null, ref node_id);
                }
            }

            //
            // Save / indented UTF-8 JSON, in member order
            //
            public static int scePubToolsParamSave(IntPtr param, String path)
            {
                var doc = Get<Doc>(param);
                if (doc == null)
                {
                    return ERROR;
                }
                var stream = new MemoryStream();
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions() { Indented = true }))
                {
                    Save(writer, doc.Root);
                }
                try
                {
                    File.WriteAllBytes(path, stream.ToArray());
                }
                catch (Exception)
                {
                    return ERROR;
                }
                return SUCCESS;
            }

            static void Save(Utf8JsonWriter writer, Node node)
            {
                if (node.Name != null)
                {
                    writer.WritePropertyName(node.Name);
                }
                switch (node.Type)
                {
                    case PARAM_TYPE.OBJECT:
                        writer.WriteStartObject();
                        node.Childs.ForEach(child => Save(writer, child));
                        writer.WriteEndObject();
                        break;
                    case PARAM_TYPE.ARRAY:
                        writer.WriteStartArray();
                        node.Childs.ForEach(child => Save(writer, child));
                        writer.WriteEndArray();
                        break;
                    case PARAM_TYPE.STR:
                        writer.WriteStringValue((String)node.Value);
                        break;
                    case PARAM_TYPE.UI32:
                        writer.WriteNumberValue((UInt32)node.Value);
                        break;
                    case PARAM_TYPE.SI64:
                        writer.WriteNumberValue((Int64)node.Value);
                        break;
                    case PARAM_TYPE.BOOL:
                        writer.WriteBooleanValue((bool)node.Value);
                        break;
                    default:
                        writer.WriteNullValue();
                        break;
                }
            }

            //
            // Verify / a warning for each empty string, object and array, then a summary
            //
            public static int scePubToolsParamVerify(IntPtr param, IntPtr logs)
            {
                var doc = Get<Doc>(param);
                var msgs = Get<LogMsgs>(logs);
                if ((doc == null) || (msgs == null))
                {
                    return ERROR;
                }
                int num_params = 0;
                int first_msg_no = msgs.Count;
                Verify(doc.Root, String.Empty, msgs, ref num_params);
                msgs.Add((LOG_LEVEL_INFO, String.Format("{0} parameters checked, {1} warnings.", num_params, msgs.Count - first_msg_no)));
                return SUCCESS;
            }

            static void Verify(Node node, String node_path, LogMsgs msgs, ref int num_params)
            {
                for (int node_no = 0; node_no < node.Childs.Count; node_no++)
                {
                    var child = node.Childs[node_no];
                    var child_path = node_path + "/" + (child.Name ?? String.Format("[{0}]", node_no));
                    ++num_params;
                    if ((child.Type == PARAM_TYPE.STR) && (((String)child.Value).Length == 0))
                    {
                        msgs.Add((LOG_LEVEL_WARNING, String.Format("{0}: the string is empty.", child_path)));
                    }
                    if (child.Childs == null)
                    {
                        continue;
                    }
                    if (child.Childs.Count == 0)
                    {
                        msgs.Add((LOG_LEVEL_WARNING, String.Format("{0}: the {1} is empty.", child_path, (child.Type == PARAM_TYPE.ARRAY) ? "array" : "object")));
                    }
                    Verify(child, child_path, msgs, ref num_params);
                }
            }

            //
            // Nodes
            //
            public static int scePubToolsParamGetNumNodes(IntPtr param, int parent_node_id, ref int num_nodes)
            {
                var parent = Get<Doc>(param)?.Container(parent_node_id);
                if (parent == null)
                {
                    return ERROR;
                }
                num_nodes = parent.Childs.Count;
                return SUCCESS;
            }

            public static int scePubToolsParamGetNodeNo(IntPtr param, int parent_node_id, String node_name, ref int node_no)
            {
                var parent = Get<Doc>(param)?.Container(parent_node_id);
                if (parent == null)
                {
                    return ERROR;
                }
                var found = parent.Childs.FindIndex(c => (c.Name != null) && (c.Name == node_name));
                if (found < 0)
                {
                    return ERROR;
                }
                node_no = found;
                return SUCCESS;
            }

            public static int scePubToolsParamGetNodeId(IntPtr param, int parent_node_id, int node_no, ref int node_id)
            {
                var node = Get<Doc>(param)?.Child(parent_node_id, node_no);
                if ((node == null) || (node.Childs == null))
                {
                    return ERROR;
                }
                node_id = node.Id;
                return SUCCESS;
            }

            public static int scePubToolsParamGetNodeName(IntPtr param, int parent_node_id, int node_no, ref String node_name, int size)
            {
                var node = Get<Doc>(param)?.Child(parent_node_id, node_no);
                return CopyOut(node?.Name, ref node_name, size);
            }

            public static int scePubToolsParamSetNodeName(IntPtr param, int parent_node_id, int node_no, String node_name)
            {
                var doc = Get<Doc>(param);
                var node = doc?.Child(parent_node_id, node_no);
                if ((node?.Name == null) || String.IsNullOrEmpty(node_name)
                || doc.Ids[parent_node_id].Childs.Exists(c => c.Name == node_name))
                {
                    return ERROR;
                }
                node.Name = node_name;
                return SUCCESS;
            }

            public static int scePubToolsParamRemove(IntPtr param, int parent_node_id, int node_no)
            {
                var doc = Get<Doc>(param);
                var node = doc?.Child(parent_node_id, node_no);
                if (node == null)
                {
                    return ERROR;
                }
                doc.Ids[parent_node_id].Childs.RemoveAt(node_no);
                doc.Forget(node);
                return SUCCESS;
            }

            public static int scePubToolsParamRenumber(IntPtr param, int parent_node_id, int node_no, int new_node_no)
            {
                var doc = Get<Doc>(param);
                var node = doc?.Child(parent_node_id, node_no);
                if ((node == null) || (doc.Child(parent_node_id, new_node_no) == null))
                {
                    return ERROR;
                }
                var childs = doc.Ids[parent_node_id].Childs;
                childs.RemoveAt(node_no);
                childs.Insert(new_node_no, node);
                return SUCCESS;
            }

            //
            // Values
            //
            public static int scePubToolsParamGetValueType(IntPtr param, int parent_node_id, int node_no, ref UInt16 value_type)
            {
                var node = Get<Doc>(param)?.Child(parent_node_id, node_no);
                if (node == null)
                {
                    return ERROR;
                }
                value_type = (UInt16)node.Type;
                return SUCCESS;
            }

            public static int scePubToolsParamGetValueStrSize(IntPtr param, int parent_node_id, int node_no, ref int size)
            {
                String value = null;
                if (GetValue(param, parent_node_id, node_no, PARAM_TYPE.STR, ref value) != SUCCESS)
                {
                    return ERROR;
                }
                size = Encoding.UTF8.GetByteCount(value) + 1;
                return SUCCESS;
            }

            public static int scePubToolsParamGetValueStr(IntPtr param, int parent_node_id, int node_no, ref String value, int size)
            {
                String node_value = null;
                if (GetValue(param, parent_node_id, node_no, PARAM_TYPE.STR, ref node_value) != SUCCESS)
                {
                    return ERROR;
                }
                return CopyOut(node_value, ref value, size);
            }

            public static int scePubToolsParamGetValueUi32(IntPtr param, int parent_node_id, int node_no, ref UInt32 value)
            {
                return GetValue(param, parent_node_id, node_no, PARAM_TYPE.UI32, ref value);
            }

            public static int scePubToolsParamGetValueSi64(IntPtr param, int parent_node_id, int node_no, ref long value)
            {
                return GetValue(param, parent_node_id, node_no, PARAM_TYPE.SI64, ref value);
            }

            public static int scePubToolsParamGetValueBool(IntPtr param, int parent_node_id, int node_no, ref int value)
            {
                bool node_value = false;
                if (GetValue(param, parent_node_id, node_no, PARAM_TYPE.BOOL, ref node_value) != SUCCESS)
                {
                    return ERROR;
                }
                value = node_value ? 1 : 0;
                return SUCCESS;
            }

            public static int scePubToolsParamSetValueStr(IntPtr param, int parent_node_id, int node_no, String value)
            {
                return SetValue(param, parent_node_id, node_no, PARAM_TYPE.STR, value ?? String.Empty);
            }

            public static int scePubToolsParamSetValueUi32(IntPtr param, int parent_node_id, int node_no, UInt32 value)
            {
                return SetValue(param, parent_node_id, node_no, PARAM_TYPE.UI32, value);
            }

            public static int scePubToolsParamSetValueSi64(IntPtr param, int parent_node_id, int node_no, long value)
            {
                return SetValue(param, parent_node_id, node_no, PARAM_TYPE.SI64, value);
            }

            public static int scePubToolsParamSetValueBool(IntPtr param, int parent_node_id, int node_no, int value)
            {
                return SetValue(param, parent_node_id, node_no, PARAM_TYPE.BOOL, value != 0);
            }

            public static int scePubToolsParamSetValueNull(IntPtr param, int parent_node_id, int node_no)
            {
                return SetValue(param, parent_node_id, node_no, PARAM_TYPE.NULL, null);
            }

            public static int scePubToolsParamAddStr(IntPtr param, int parent_node_id, String node_name, String value)
            {
                return Add(param, parent_node_id, node_name, PARAM_TYPE.STR, value ?? String.Empty);
            }

            public static int scePubToolsParamAddUi32(IntPtr param, int parent_node_id, String node_name, UInt32 value)
            {
                return Add(param, parent_node_id, node_name, PARAM_TYPE.UI32, value);
            }

            public static int scePubToolsParamAddSi64(IntPtr param, int parent_node_id, String node_name, long value)
            {
                return Add(param, parent_node_id, node_name, PARAM_TYPE.SI64, value);
            }

            public static int scePubToolsParamAddBool(IntPtr param, int parent_node_id, String node_name, int value)
            {
                return Add(param, parent_node_id, node_name, PARAM_TYPE.BOOL, value != 0);
            }

            public static int scePubToolsParamAddNull(IntPtr param, int parent_node_id, String node_name)
            {
                return Add(param, parent_node_id, node_name, PARAM_TYPE.NULL, null);
            }

            public static int scePubToolsParamAddArray(IntPtr param, int parent_node_id, String node_name, ref int node_id)
            {
                return Add(param, parent_node_id, node_name, PARAM_TYPE.ARRAY, null, ref node_id);
            }

            public static int scePubToolsParamAddObject(IntPtr param, int parent_node_id, String node_name, ref int node_id)
            {
                return Add(param, parent_node_id, node_name, PARAM_TYPE.OBJECT, null, ref node_id);
            }

            static int GetValue<T>(IntPtr param, int parent_node_id, int node_no, PARAM_TYPE type, ref T value)
            {
                var node = Get<Doc>(param)?.Child(parent_node_id, node_no);
                if ((node == null) || (node.Type != type))
                {
                    return ERROR;
                }
                value = (T)node.Value;
                return SUCCESS;
            }

            // Replaces a child's value and type; its name and position stay
            static int SetValue(IntPtr param, int parent_node_id, int node_no, PARAM_TYPE type, object value)
            {
                var doc = Get<Doc>(param);
                var node = doc?.Child(parent_node_id, node_no);
                if (node == null)
                {
                    return ERROR;
                }
                doc.Forget(node);
                var new_node = doc.NewNode(node.Name, type, value);
                doc.Ids[parent_node_id].Childs[node_no] = new_node;
                return SUCCESS;
            }

            static int Add(IntPtr param, int parent_node_id, String node_name, PARAM_TYPE type, object value)
            {
                int node_id = -1;
                return Add(param, parent_node_id, node_name, type, value, ref node_id);
            }

            static int Add(IntPtr param, int parent_node_id, String node_name, PARAM_TYPE type, object value, ref int node_id)
            {
                var doc = Get<Doc>(param);
                return (doc == null) ? ERROR : doc.Add(parent_node_id, node_name, type, value, ref node_id);
            }

            // Copies a string out, as into a buffer of size bytes (its terminator included)
            static int CopyOut(String value, ref String buffer, int size)
            {
                if ((value == null) || (Encoding.UTF8.GetByteCount(value) + 1 > size))
                {
                    return ERROR;
                }
                buffer = value;
                return SUCCESS;
            }
        }
    }
}
