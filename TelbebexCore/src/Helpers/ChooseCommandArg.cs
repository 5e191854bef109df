/*
 * Command argument holding a text value and a Cancel flag.
 */
namespace Telbebex.Core.Helpers
{
	public class ChooseCommandArg
	{
		public bool Cancel { get; set; }
		public string Text { get; set; }
	}
}
