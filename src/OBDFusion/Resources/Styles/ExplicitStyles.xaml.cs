/*
 * Code-behind for a XAML resource dictionary that loads its markup when constructed.
 */
namespace OBDFusion.Resources.Styles;

public sealed partial class ExplicitStyles : ResourceDictionary
{
    public ExplicitStyles() => this.InitializeComponent();
}
