/*
 * Context-menu actions for the tree: add an object, an array or another parameter, or delete.
 */
namespace exe_meta.ViewModels
{
    public enum TreeViewContextMenuType
    {
        AddObject,
        AddArray,
        AddOtherParam,
        Delete
    }
} // namespace exe_meta.ViewModels
