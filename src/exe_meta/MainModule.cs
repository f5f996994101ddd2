/*
 * Registers one shared ParamModel and three views with the Prism container. Once the module is
 * initialized, it fills the Menu, Tree and WorkSpace regions with those views. Prism calls
 * RegisterTypes before OnInitialized, so the names used for navigation already resolve by then.
 */
using exe_meta.Models;
using exe_meta.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace exe_meta
{
      internal class MainModule : IModule
      {
            public void OnInitialized(IContainerProvider containerProvider)
            {
                  var model = containerProvider.Resolve<ParamModel>();

                  var manager = containerProvider.Resolve<IRegionManager>();
                  manager.RequestNavigate("Menu", nameof(MenuView));
                  manager.RequestNavigate("Tree", nameof(TreeView));
                  manager.RequestNavigate("WorkSpace", nameof(WorkSpaceView));
            }

            public void RegisterTypes(IContainerRegistry containerRegistry)
            {
                  containerRegistry.RegisterSingleton<ParamModel>();

                  // Each view is registered under its type name, and RequestNavigate looks it up
                  // by that same string, so the two sets of names must match.
                  containerRegistry.Register<object, MenuView>(nameof(MenuView));
                  containerRegistry.Register<object, TreeView>(nameof(TreeView));
                  containerRegistry.Register<object, WorkSpaceView>(nameof(WorkSpaceView));
            }
      }
}
