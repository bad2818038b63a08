/*
 * Game entry returned to callers; ImageUri holds a file URI or null.
 */
namespace Torrarex.Win10.Upsell.Model
{
	public class CasualGameItemDataModel
	{
		public string StoreId { get; set; }
		public string GameName { get; set; }
		public string Pfn { get; set; }
		public string ImageUri { get; set; }
	}
}
