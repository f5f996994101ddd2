/*
 * Owns one native param handle, which is created, loaded, saved, verified and destroyed through
 * wrapper.Param, and keeps the file name and dirty flag in ShellStatus in step with it. New and
 * Open build a fresh handle and pass it to SetParam, which destroys the previous handle first, so
 * the model holds at most one. Every editing override goes through Changed, which marks the file
 * dirty only on success. Loading, saving and AddPredefinedParams clear the dirty flag.
 */
using System;
using dll_wpf;

namespace exe_meta.Models
{
    public class ParamModel : NoSchema, IDisposable
    {
        protected ShellStatus ShellStatus { get; set; }

        //
        // Full path of the file, null for a new file
        //
        public String Path { get; private set; }

        //
        // ctor
        //
        public ParamModel(ShellStatus shellStatus) : base(IntPtr.Zero)
        {
            ShellStatus = shellStatus;
            // Every model therefore begins as a new, unnamed file.
            New();
        }

        //
        // New / an empty param
        //
        public void New()
        {
            IntPtr param = IntPtr.Zero;
            wrapper.Param.scePubToolsParamCreate(ref param);
            SetParam(param, null);
        }

        //
        // AddPredefinedParams / the parameters that every new param file starts with
        //
        public void AddPredefinedParams()
        {
            AddNode(0, "titleId", new ValueStr() { Value = "" });
            AddNode(0, "contentId", new ValueStr() { Value = "" });
            AddNode(0, "contentVersion", new ValueStr() { Value = "01.000.000" });
            AddNode(0, "masterVersion", new ValueStr() { Value = "01.00" });
            AddNode(0, "applicationCategoryType", new ValueUi32() { Value = 0 });
            AddNode(0, "localizedParameters", new ValueObject());
            // The path is looked up only after the object node above exists, and the id it returns
            // is where defaultLanguage goes.
            AddNode(GetNodeId("/localizedParameters"), "defaultLanguage", new ValueStr() { Value = "en-US" });
            // Each AddNode call above sets IsDirty, so a freshly filled template is reset to
            // clean.
            ShellStatus.IsDirty = false;
        }

        //
        // Open / the file that was open stays when it fails
        //
        public bool Open(String path)
        {
            IntPtr param = IntPtr.Zero;
            wrapper.Param.scePubToolsParamCreate(ref param);
            if (wrapper.Param.scePubToolsParamLoad(param, path) != 0)
            {
                // Only the handle made for this load is destroyed and SetParam is never reached,
                // so Param, Path and the dirty flag keep their values.
                wrapper.Param.scePubToolsParamDestroy(param);
                return false;
            }
            SetParam(param, path);
            return true;
        }

        //
        // Save
        //
        public bool Save(String path)
        {
            if (wrapper.Param.scePubToolsParamSave(Param, path) != 0)
            {
                return false;
            }
            // Param is kept and only Path is updated, which also refreshes the shown file name and
            // clears the dirty flag.
            SetPath(path);
            return true;
        }

        //
        // CreateLogs / Verify / DeleteLogs
        //
        public bool CreateLogs(ref IntPtr logs)
        {
            return (wrapper.Logs.scePubToolsLogsCreate(ref logs) == 0);
        }

        public bool Verify(IntPtr logs)
        {
            return (wrapper.Param.scePubToolsParamVerify(Param, logs) == 0);
        }

        public void DeleteLogs(IntPtr logs)
        {
            wrapper.Logs.scePubToolsLogsDestroy(logs);
        }

        //
        // Dispose
        //
        public void Dispose()
        {
            wrapper.Param.scePubToolsParamDestroy(Param);
            // Because the field is zeroed, a later Dispose or SetParam passes IntPtr.Zero rather
            // than the destroyed handle.
            Param = IntPtr.Zero;
        }

        void SetParam(IntPtr param, String path)
        {
            // On the first call, from the constructor, Param is still the IntPtr.Zero given to the
            // base.
            Dispose();
            Param = param;
            SetPath(path);
        }

        void SetPath(String path)
        {
            Path = (path == null) ? null : System.IO.Path.GetFullPath(path);
            // GetFileName of null gives null, so a new file has a null FileName, while an open one
            // shows only its name: C:\work\x.dat gives x.dat.
            ShellStatus.FileName = System.IO.Path.GetFileName(path);
            ShellStatus.IsDirty = false;
        }

        //
        // Changes / each one that succeeds makes the file dirty
        //
        bool Changed(bool succeeded)
        {
            // A failed edit leaves IsDirty as it was, so an earlier change still counts.
            if (succeeded)
            {
                ShellStatus.IsDirty = true;
            }
            return succeeded;
        }

        override public bool SetNodeName(int parent_node_id, int node_no, String node_name)
        {
            return Changed(base.SetNodeName(parent_node_id, node_no, node_name));
        }

        override public bool SetValue(int parent_node_id, int node_no, IValue value)
        {
            return Changed(base.SetValue(parent_node_id, node_no, value));
        }

        override public bool AddNode(int parent_node_id, String node_name, IValue value)
        {
            return Changed(base.AddNode(parent_node_id, node_name, value));
        }

        override public bool RemoveNode(int parent_node_id, int node_no)
        {
            return Changed(base.RemoveNode(parent_node_id, node_no));
        }

        override public bool RenumberNode(int parent_node_id, int node_no, int new_node_no)
        {
            return Changed(base.RenumberNode(parent_node_id, node_no, new_node_no));
        }

    } // class ParamModel
} // namespace exe_meta.Models
