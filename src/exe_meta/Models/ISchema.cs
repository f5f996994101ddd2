/*
 * Declares the contract for navigating and editing a tree of parameter nodes. Each child is
 * addressed by its parent's node id plus its position number, and slash-separated paths can be
 * resolved to an id or to a position.
 */
using System;

namespace exe_meta.Models
{
    public interface ISchema
    {
        string RootNodeName();

        int GetNodeId(String node_path);

        int GetNodeNo(String node_path, ref int parent_node_id);

        int GetNumNodes(int parent_node_id);

        String GetNodeName(int parent_node_id, int node_no);

        bool SetNodeName(int parent_node_id, int node_no, String node_name);

        int GetNodeId(int parent_node_id, int node_no);

        int GetNodeNo(int parent_node_id, String node_name);

        IValue GetValue(int parent_node_id, int node_no);

        bool SetValue(int parent_node_id, int node_no, IValue value);

        bool AddNode(int parent_node_id, String node_name, IValue value);

        bool RemoveNode(int parent_node_id, int node_no);

        bool RenumberNode(int parent_node_id, int node_no, int new_node_no);

    } // interface ISchema
} // namespace exe_meta.Models
