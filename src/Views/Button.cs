namespace OBDFusion.Views
{
	public partial class Button : Microsoft.Maui.Controls.Button
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Button"/> class.
		/// </summary>
		public Button()
		{

		}

	}
}
