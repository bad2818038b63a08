/*
 * JSON shape of a casual games list. Each entry names an image file rather than a URI and carries
 * an OrderNumber.
 */
using System.Collections.Generic;

namespace Torrarex.Win10.Upsell.Model
{
	public class MsCasualGames
	{
		public List<CasualGame> CasualGames { get; set; }
	}

	public class CasualGame
	{
		public string StoreId { get; set; }
		public string GameName { get; set; }
		public string PFN { get; set; }
		public string ImageName { get; set; }
		public int OrderNumber { get; set; }
	}
}
