/*
 * Wires the application by hand at startup: a container gets shared singletons for shell state,
 * shell commands, events and regions, the main module adds its own types, the Shell window is
 * resolved, the module is initialized, and the window is shown.
 */
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;

namespace exe_meta
{
    public partial class App : Application
    {
        //
        // Start / the container, the module's types, then the Shell with its regions filled
        //
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var container = new Container();
            container.RegisterSingleton<ShellStatus>();
            container.RegisterSingleton<ShellCommands>();
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            container.RegisterSingleton<IRegionManager, RegionManager>();

            var module = new MainModule();
            module.RegisterTypes(container);

            var shell = container.Resolve<Shell>();
            module.OnInitialized(container);
            shell.Show();
        }
    }
}
