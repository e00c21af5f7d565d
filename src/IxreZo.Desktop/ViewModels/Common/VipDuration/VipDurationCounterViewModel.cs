/*
 * One bindable countdown cell holding a raw number and its preformatted text. VipDurationViewModel
 * always writes both together, so a view can bind either one.
 */
using ReactiveUI;
namespace IxreZo.Desktop.ViewModels.Common.VipDuration
{
    public class VipDurationCounterViewModel : ViewModelBase
    {
        private int _value;
        private string _displayValue;

        public int Value
        {
            get => _value;
            set => this.RaiseAndSetIfChanged(ref _value, value);
        }

        public string DisplayValue
        {
            get => _displayValue;
            set => this.RaiseAndSetIfChanged(ref _displayValue, value);
        }
    }
}
