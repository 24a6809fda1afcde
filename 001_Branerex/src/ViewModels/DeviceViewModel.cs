/*
 * Empty view model that holds no state and raises no property changes.
 */
using Caliburn.Micro;

namespace Branerex.ViewModels
{
    public class DeviceViewModel : PropertyChangedBase
    {
        public DeviceViewModel()
        {

        }
    }
}
