// Small working replacement for Caliburn.Micro's WPF part (Caliburn.Micro.Platform):
// only ViewModelLocator.LocateForView, the one member of it the WPF client calls. As Caliburn does, it gives the view's
// DataContext when one is set, else the view-model that the naming rule gives (Views.XView to ViewModels.XViewModel),
// from IoC.
using System;
using System.Windows;

namespace Caliburn.Micro
{
    public static class ViewModelLocator
    {
        public static Func<object, object> LocateForView = view =>
        {
            if (view == null)
                return null;

            if (view is FrameworkElement element && element.DataContext != null)
                return element.DataContext;

            Type viewType = view.GetType();
            string name = viewType.FullName;
            if (!name.EndsWith("View"))
                return null;

            Type viewModelType = viewType.Assembly.GetType(name.Replace(".Views.", ".ViewModels.") + "Model");
            return viewModelType == null ? null : IoC.GetInstance(viewModelType, null);
        };
    }
}
