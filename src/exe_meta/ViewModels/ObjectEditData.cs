/*
 * Describes the object node to edit. With IsRoot true, the object editor lists the children of
 * node id 0 and does not check ParentNodeId or NodeNo.
 */
using exe_meta.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Windows;

namespace exe_meta.ViewModels
{
      class ObjectEditData : IEditData
      {
            public bool IsRoot { get; set; } = false;
            public int  NodeNo { get; set; } = -1;
            public int  ParentNodeId { get; set; } = -1;
            public string NodePath { get; set; } = string.Empty;
      }
}
