/*
 * Supplies a view model from XAML markup: by key through the Caliburn.Micro IoC container when
 * Name is set, otherwise by locating one for the root object of the XAML being loaded.
 */
using Caliburn.Micro;
using System;
using System.Windows.Markup;
using System.Xaml;

namespace Branerex.Markups
{
    internal class ViewModelExtension : MarkupExtension
    {
        public ViewModelExtension()
        {
        }

        public ViewModelExtension(string name)
            => Name = name;

        public string Name { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (!string.IsNullOrEmpty(Name))
            {
                // The service type is null, so the lookup goes by the Name key alone.
                return IoC.GetInstance(null, Name);
            }

            return LocateViewModel(serviceProvider);
        }

        private object LocateViewModel(IServiceProvider serviceProvider)
        {
            // RootObject is the top object of the markup being loaded, such as its Window.
            object root = (serviceProvider.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider).RootObject;

            return ViewModelLocator.LocateForView(root);
        }
    }
}
