/*
 * Tests ParamModel against small JSON files written into a temporary folder, checking the tree it
 * reads, which is addressed by node id and position or by paths such as /a/[1]/b. Edits, saving, a
 * new param with predefined entries, verification into a log and the child list view are each
 * checked against that tree and against the ShellStatus the model reports to. xUnit builds a new
 * instance for each test, so every test has its own folder, status and model. Dump renders a
 * subtree as one string, so two trees, or one tree before and after a failed call, compare
 * directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using dll_wpf;
using exe_meta;
using exe_meta.Models;
using exe_meta.ViewModels;
using Xunit;

namespace exe_meta.Tests
{
    public class ParamModelTests : IDisposable
    {
        /// <summary>
        /// Holds one value of each kind: u fits an unsigned 32-bit integer, i is negative, and big
        /// is 2^32, one past that range; a holds a number, an object and an empty array. The eight
        /// root entries take positions 0 to 7 in file order, which later tests rely on.
        /// </summary>
        const string Json = @"{
  ""s"": ""text"",
  ""u"": 7,
  ""i"": -5,
  ""big"": 4294967296,
  ""t"": true,
  ""n"": null,
  ""a"": [1, { ""b"": ""x"" }, []],
  ""o"": {}
}";

        /// <summary>
        /// CreateTempSubdirectory makes a new, uniquely named folder under the system temp path for
        /// each test instance.
        /// </summary>
        readonly DirectoryInfo Folder = Directory.CreateTempSubdirectory();
        readonly ShellStatus Status = new ShellStatus();
        readonly ParamModel Model;

        public ParamModelTests()
        {
            Model = new ParamModel(Status);
        }

        public void Dispose()
        {
            Model.Dispose();
            // The recursive delete runs after the model is disposed and removes every file written
            // by Write or Save.
            Folder.Delete(true);
        }

        string Write(string name, string json)
        {
            var path = Path.Combine(Folder.FullName, name);
            File.WriteAllText(path, json);
            return path;
        }

        /// <summary>
        /// Gives the position of a named child under a parent; the tests expect -1 when no child
        /// has that name.
        /// </summary>
        int No(int parent_node_id, string name)
        {
            return Model.GetNodeNo(parent_node_id, name);
        }

        // The tree as text: name, type and value of every node, in order
        static string Dump(ISchema schema, int node_id)
        {
            // Recurses only when GetNodeId gives an id of 0 or more, which the tests expect for
            // objects and arrays. Each entry ends with ';' and a child's entries sit in braces, so
            // localizedParameters below dumps as localizedParameters:…={defaultLanguage:…;};.
            var text = "";
            for (int node_no = 0; node_no < schema.GetNumNodes(node_id); node_no++)
            {
                var value = schema.GetValue(node_id, node_no);
                // Null, object and array values have no value text, so only their name and type
                // appear.
                var shown = value switch { ValueStr v => v.Value, ValueUi32 v => v.Value.ToString(), ValueSi64 v => v.Value.ToString(), ValueBool v => v.Value.ToString(), _ => "" };
                text += $"{schema.GetNodeName(node_id, node_no)}:{value.ValueType}={shown}";
                var child_id = schema.GetNodeId(node_id, node_no);
                if (child_id >= 0)
                {
                    text += "{" + Dump(schema, child_id) + "}";
                }
                text += ";";
            }
            return text;
        }

        [Fact]
        public void Open_ReadsTheTreeByPath()
        {
            var path = Write("param.json", Json);

            Assert.True(Model.Open(path));
            Assert.Equal(path, Model.Path);
            Assert.Equal("param.json", Status.FileName);
            Assert.EndsWith(" - param.json", Status.Title);
            Assert.False(Status.IsDirty);
            // The root has a fixed display name, not one taken from the file.
            Assert.Equal("Parameters", Model.RootNodeName());

            // values of each type, unsigned 32-bit integers apart from the others
            Assert.Equal("text", ((ValueStr)Model.GetValue(0, No(0, "s"))).Value);
            // 7 comes back as ValueUi32, while -5 and 4294967296 fall outside the unsigned 32-bit
            // range and come back as ValueSi64.
            Assert.Equal(7u, ((ValueUi32)Model.GetValue(0, No(0, "u"))).Value);
            Assert.Equal(-5, ((ValueSi64)Model.GetValue(0, No(0, "i"))).Value);
            Assert.Equal(4294967296, ((ValueSi64)Model.GetValue(0, No(0, "big"))).Value);
            Assert.True(((ValueBool)Model.GetValue(0, No(0, "t"))).Value);
            Assert.IsType<ValueNull>(Model.GetValue(0, No(0, "n")));
            Assert.IsType<ValueObject>(Model.GetValue(0, No(0, "o")));

            // paths through arrays; array elements have no name
            var array_id = Model.GetNodeId("/a");
            Assert.IsType<ValueArray>(Model.GetValue(0, No(0, "a")));
            Assert.Equal(3, Model.GetNumNodes(array_id));
            // Array elements report a null name, while root children keep their JSON names, s
            // first at position 0.
            Assert.Null(Model.GetNodeName(array_id, 0));
            Assert.Equal("s", Model.GetNodeName(0, 0));
            int parent_node_id = -1;
            // This overload returns the position of the last path step and sets parent_node_id to
            // its container: b is position 0 in the object at /a/[1].
            Assert.Equal(0, Model.GetNodeNo("/a/[1]/b", ref parent_node_id));
            Assert.Equal(Model.GetNodeId("/a/[1]"), parent_node_id);
            Assert.Equal("x", ((ValueStr)Model.GetValue(parent_node_id, 0)).Value);

            // values have no node id, and a path cannot go through them
            Assert.Equal(-1, Model.GetNodeId("/s"));
            // /a/[0] is the number 1, a value with no node id; [x] is not a numeric index and
            // fails as well.
            Assert.Equal(-1, Model.GetNodeId("/a/[0]"));
            Assert.Equal(-1, Model.GetNodeId("/a/[x]"));
            Assert.Equal(-1, Model.GetNodeNo("/s/x", ref parent_node_id));
            Assert.Equal(-1, Model.GetNodeNo("/missing", ref parent_node_id));
        }

        [Fact]
        public void Open_Fails_AndTheOpenFileStays()
        {
            var path = Write("param.json", Json);
            Assert.True(Model.Open(path));
            // The dump taken before the failing opens is what the tree must still match after
            // them.
            var tree = Dump(Model, 0);

            // Each file must be rejected: missing, truncated JSON, an array as root, a fractional
            // number, 2^63 just past the signed 64-bit range, and a name repeated in one object.
            var bad = new[]
            {
                Path.Combine(Folder.FullName, "missing.json"),
                Write("bad.json", "{ \"s\": "),
                Write("array.json", "[1, 2]"),
                Write("float.json", "{ \"f\": 1.5 }"),
                Write("huge.json", "{ \"h\": 9223372036854775808 }"),
                Write("twice.json", "{ \"s\": 1, \"s\": 2 }"),
            };
            foreach (var bad_path in bad)
            {
                Assert.False(Model.Open(bad_path), bad_path);
            }
            // Path, status and tree still belong to the first file after every failure.
            Assert.Equal(path, Model.Path);
            Assert.Equal("param.json", Status.FileName);
            Assert.Equal(tree, Dump(Model, 0));
        }

        [Fact]
        public void Edits_ChangeTheTree_AndMakeItDirty()
        {
            Assert.True(Model.Open(Write("param.json", Json)));

            // failed edits change nothing
            Assert.False(Model.AddNode(0, "s", new ValueStr() { Value = "" }));
            // With the line above: a duplicate name, an empty name, renaming onto an existing
            // name, an empty rename and a position past the end are refused.
            Assert.False(Model.AddNode(0, "", new ValueNull()));
            Assert.False(Model.SetNodeName(0, No(0, "u"), "s"));
            Assert.False(Model.SetNodeName(0, No(0, "u"), ""));
            Assert.False(Model.RemoveNode(0, 99));
            // None of the refused edits marks the status dirty.
            Assert.False(Status.IsDirty);

            Assert.True(Model.AddNode(0, "added", new ValueStr() { Value = "" }));
            // The first successful edit sets IsDirty and the title gains a trailing asterisk.
            Assert.True(Status.IsDirty);
            Assert.EndsWith(" - param.json *", Status.Title);
            // The root held eight children at positions 0 to 7, so the new one is appended at 8.
            Assert.Equal(8, No(0, "added"));

            // a rename keeps the position; a new value may change the type
            Assert.True(Model.SetNodeName(0, 8, "renamed"));
            Assert.Equal(8, No(0, "renamed"));
            Assert.True(Model.SetValue(0, 8, new ValueSi64() { Value = -1 }));
            Assert.Equal(-1, ((ValueSi64)Model.GetValue(0, 8)).Value);
            // Setting a bool on an object is accepted, so a container can become a plain value.
            Assert.True(Model.SetValue(0, No(0, "o"), new ValueBool() { Value = false }));
            Assert.False(((ValueBool)Model.GetValue(0, No(0, "o"))).Value);

            Assert.True(Model.RemoveNode(0, 8));
            // After removing position 8 no child is named renamed, so No gives -1.
            Assert.Equal(-1, No(0, "renamed"));

            // into an array the name is ignored and the element appended; elements move
            var array_id = Model.GetNodeId("/a");
            Assert.True(Model.AddNode(array_id, "ignored", new ValueObject()));
            // With four elements, 4 is past the end; moving 0 to 3 gives object, empty array, new
            // object, then the number 1.
            Assert.False(Model.RenumberNode(array_id, 0, 4));
            Assert.True(Model.RenumberNode(array_id, 0, 3));
            Assert.IsType<ValueObject>(Model.GetValue(array_id, 0));
            Assert.IsType<ValueArray>(Model.GetValue(array_id, 1));
            Assert.IsType<ValueObject>(Model.GetValue(array_id, 2));
            Assert.Null(Model.GetNodeName(array_id, 2));
            Assert.Equal(1u, ((ValueUi32)Model.GetValue(array_id, 3)).Value);
            // /a/[0] now resolves to the object holding b, so paths follow the new order.
            Assert.Equal("x", ((ValueStr)Model.GetValue(Model.GetNodeId("/a/[0]"), 0)).Value);
        }

        [Fact]
        public void Save_ThenOpen_GivesTheSameTree()
        {
            Assert.True(Model.Open(Write("param.json", Json)));
            Assert.True(Model.AddNode(Model.GetNodeId("/o"), "added", new ValueUi32() { Value = 3 }));

            // a folder that is not there: nothing changes
            var nowhere = Path.Combine(Folder.FullName, "nowhere", "saved.json");
            // A save into a folder that doesn't exist fails and leaves the dirty flag and file
            // name unchanged.
            Assert.False(Model.Save(nowhere));
            Assert.True(Status.IsDirty);
            Assert.Equal("param.json", Status.FileName);

            var saved = Path.Combine(Folder.FullName, "saved.json");
            // A successful save clears IsDirty and makes the saved path the current one.
            Assert.True(Model.Save(saved));
            Assert.False(Status.IsDirty);
            Assert.Equal(saved, Model.Path);
            Assert.Equal("saved.json", Status.FileName);

            // A second model with its own status reads the saved file back, and its dump must
            // equal the edited tree, including the value added under /o.
            using (var reopened = new ParamModel(new ShellStatus()))
            {
                Assert.True(reopened.Open(saved));
                Assert.Equal(Dump(Model, 0), Dump(reopened, 0));
            }
        }

        [Fact]
        public void New_WithPredefinedParams_IsNotDirty()
        {
            Assert.True(Model.Open(Write("param.json", Json)));
            // New drops the opened tree and leaves a root without children.
            Model.New();
            Assert.Equal(0, Model.GetNumNodes(0));
            Model.AddPredefinedParams();

            Assert.Null(Model.Path);
            Assert.Null(Status.FileName);
            // Adding predefined params after New neither marks the model dirty nor gives it a
            // path.
            Assert.False(Status.IsDirty);
            Assert.Equal("titleId:516=;contentId:516=;contentVersion:516=01.000.000;masterVersion:516=01.00;"
                + "applicationCategoryType:1028=0;localizedParameters:244={defaultLanguage:516=en-US;};", Dump(Model, 0));
        }

        [Fact]
        public void Verify_WarnsOfEmptyValues_ByPath()
        {
            // The expected summary counts six parameters: title, o, a, the string inside a, e and
            // ok.
            Assert.True(Model.Open(Write("param.json", "{ \"title\": \"\", \"o\": { \"a\": [\"\"] }, \"e\": [], \"ok\": \"x\" }")));

            IntPtr logs = IntPtr.Zero;
            Assert.True(Model.CreateLogs(ref logs));
            Assert.True(Model.Verify(logs));
            var msgs = new List<(UInt32, String)>();
            int num_msgs = 0;
            // The messages are read through the wrapper's log calls; each read must overwrite the
            // starting level of 99.
            wrapper.Logs.scePubToolsLogsGetNumMsgs(logs, ref num_msgs);
            for (int msg_no = 0; msg_no < num_msgs; msg_no++)
            {
                String msg = null;
                UInt32 level = 99;
                Assert.Equal(0, wrapper.Logs.scePubToolsLogsGetMsg(logs, msg_no, ref msg, ref level));
                msgs.Add((level, msg));
            }
            Model.DeleteLogs(logs);

            Assert.Equal(4, msgs.Count);
            Assert.Equal((1u, "/title: the string is empty."), msgs[0]);
            Assert.Equal((1u, "/o/a/[0]: the string is empty."), msgs[1]);
            Assert.Equal((1u, "/e: the array is empty."), msgs[2]);
            // Warnings come at level 1 in tree order, each prefixed by its path, and a level 0
            // summary comes last.
            Assert.Equal((0u, "6 parameters checked, 3 warnings."), msgs[3]);
            // The handle was deleted above, so Verify on it must fail.
            Assert.False(Model.Verify(logs));
        }

        [Fact]
        public void ChildListView_ShowsTheChildren_AndFollowsTheSelection()
        {
            Assert.True(Model.Open(Write("param.json", Json)));
            int selection_changes = 0;
            // The callback counts the selection changes the list raises.
            var list = new ChildListView(Model, () => selection_changes++);

            list.Init(0);
            Assert.Equal(8, list.Items.Count);
            var items = list.Items.Select(item => (((ChildListItem)item).FormatType, ((ChildListItem)item).Content)).ToList();
            Assert.Equal(("string", "Parameter Name: s, Parameter Value: text"), items[0]);
            Assert.Equal(("uint32", "Parameter Name: u, Parameter Value: 7"), items[1]);
            Assert.Equal(("integer", "Parameter Name: i, Parameter Value: -5"), items[2]);
            // A bool shows its value as the type and no value text; null, arrays and objects show
            // only the name.
            Assert.Equal(("true", "Parameter Name: t"), items[4]);
            Assert.Equal(("null", "Parameter Name: n"), items[5]);
            Assert.Equal(("array", "Parameter Name: a"), items[6]);
            Assert.Equal(("object", "Parameter Name: o"), items[7]);

            list.Items[6].IsSelected = true;
            Assert.Equal(new[] { 6 }, list.SelectedIndices);
            // Selecting one item is expected to raise two notifications.
            Assert.Equal(2, selection_changes);

            // an array's elements show their values alone; a new list starts unselected
            list.Init(Model.GetNodeId("/a"));
            // Init on the array replaces the items, and no selection carries over.
            Assert.Empty(list.SelectedIndices);
            Assert.Equal(("uint32", "Parameter Value: 1"), (((ChildListItem)list.Items[0]).FormatType, ((ChildListItem)list.Items[0]).Content));
            // An array element has no name, so an object element shows empty content.
            Assert.Equal(("object", ""), (((ChildListItem)list.Items[1]).FormatType, ((ChildListItem)list.Items[1]).Content));
        }
    }
}
