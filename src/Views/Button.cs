namespace OBDFusion.Views
{
	public class Button : Microsoft.Maui.Controls.Button
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Button"/> class.
		/// </summary>
		public Button()
		{

		}

	}
}
