using Microsoft.Maui.Controls.Handlers.Items;
using Microsoft.Maui.Handlers;
using WelmeBex.Resources.Resources;

namespace OBDFusion.Pages.Settings;

public sealed class SliderPreference : Preference
{
    private readonly double minvalue;
    private readonly double maxValue;
    private readonly Func<double> getter;
    private readonly Action<double> setter;

    private double value;

    internal sealed override bool RequiresAdditionalSpace => false;


    public double Value
    {
        set
        {
            //---------------------------------------------
            // property change logic
            if (value < minvalue)
            {
                this.value = minvalue;
            }
            else if (value > maxValue)
            {
                this.value = maxValue;
            }
            else
            {
                this.value = value;
            }

            // set the value
            setter?.Invoke(this.value);
        }
    }

    protected override sealed void RefreshValueCore()
    {
         // load the value using the Core
        value = getter?.Invoke() ?? double.NaN;
    }
}
