// Stand-in for Prism (Prism.Regions): a region is a ContentControl marked with RegionManager.RegionName;
// navigating puts the view registered under the source name into it.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        void RequestNavigate(string regionName, string source);
    }

    public class RegionManager : IRegionManager
    {
        static readonly Dictionary<string, ContentControl> Regions = new Dictionary<string, ContentControl>();

        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager),
            new PropertyMetadata(null, (d, e) => Regions[(string)e.NewValue] = (ContentControl)d));

        public static string GetRegionName(DependencyObject d)
        {
            return (string)d.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject d, string value)
        {
            d.SetValue(RegionNameProperty, value);
        }

        readonly IContainerProvider _container;

        public RegionManager(IContainerProvider container)
        {
            _container = container;
        }

        public void RequestNavigate(string regionName, string source)
        {
            // An unknown region name throws KeyNotFoundException in this stub, unlike Prism, which
            // reports a failed navigation; each call here also resolves a new view, where Prism
            // can reuse one already in the region.
            Regions[regionName].Content = _container.Resolve(typeof(object), source);
        }
    }
}
