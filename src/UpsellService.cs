/*
 * Builds an ordered list of casual-game items, each with an image reference, from data in global
 * storage. The constructor starts a background load from the web store, and IsOnlineData and
 * GetGamesList both wait for that load before reading its result. When the web load yields no
 * games, GetGamesList falls back to a zip packaged in local resources and caches the list it used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Torrarex.Win10.Core.Errors;
using Torrarex.Win10.Core.Storage.Global;
using Torrarex.Win10.Upsell.Model;

namespace Torrarex.Win10.Upsell
{
	public class UpsellService
	{
		private const string UpSellDataFile = "Upsell.json";
		private const string UpSellImagesFolder = "LiveTiles";

		private int UpSellGroup = 105;
		private int UpSellKey = 101;
		public const string LocalResourcePath = "Torrarex.Win10.Upsell\\Default";
		public const string LocalResourceZipFile = "MSCasualGames.zip";
		private readonly IGlobalStorage _globalStorage;
		private readonly ICoreExceptionHelper _coreExceptionHelper;
		private IEnumerable<CasualGameItemDataModel> _cache;
		private List<CasualGameItemDataModel> _gottenFromWeb;
		private readonly Task _initialization;

		public UpsellService(IGlobalStorage globalStorage, ICoreExceptionHelper coreExceptionHelper)
		{
			_globalStorage = globalStorage;
			_coreExceptionHelper = coreExceptionHelper;
			// Started in the constructor so every public method awaits the same load instead of
			// fetching again.
			_initialization = Initialize();
		}

		private Task Initialize()
		{
			var initTaskCompletion = new TaskCompletionSource<object>();
			// StartNew with an async lambda returns a task that completes at the lambda's first
			// await. Callers therefore await the TaskCompletionSource to see the real end of the
			// web load, including any exception.
			Task.Factory.StartNew(async () =>
			{
				try
				{
					Debug.WriteLine("----------------------UpsellService initialize");
					_gottenFromWeb = await GetFromWeb();
					initTaskCompletion.TrySetResult(null);
				}
				catch (Exception e)
				{
					initTaskCompletion.TrySetException(e);
					throw;
				}
			});
			
			return initTaskCompletion.Task;
		}

		public async Task<bool> IsOnlineData()
		{
			await _initialization;
			// True only when the web data produced at least one game, because ConvertToModel
			// returns null for missing or empty data.
			return _gottenFromWeb != null;
		}

		public async Task<IEnumerable<CasualGameItemDataModel>> GetGamesList()
		{
			await _initialization;
			if (_cache == null)
			{
				// If both sources give null, _cache stays null, so a later call tries the local
				// resource again; meanwhile the caller gets an empty sequence.
				_cache = _gottenFromWeb ?? await GetLocalResource();
			}
			return _cache ?? Enumerable.Empty<CasualGameItemDataModel>();
		}
		private async Task<List<CasualGameItemDataModel>> GetFromWeb()
		{
			var games = await _coreExceptionHelper.Execute(() => GetFromWebPrivate(), null);
			return await ConvertToModel(games, async imageName => await GetReference(imageName));
		}

		private async Task<List<CasualGameItemDataModel>> GetLocalResource()
		{
			var games = await _coreExceptionHelper.Execute(() => GetLocalResourcePrivate(), null);
			return await ConvertToModel(games, async imageName => await GetLocalReference(imageName));
		}

		private async Task<List<CasualGameItemDataModel>> ConvertToModel(MsCasualGames games, Func<string, Task<string>> imageReferenceProvider)
		{
			if (games?.CasualGames == null || games.CasualGames.Count == 0)
			{
				return null;
			}
			var res = new List<CasualGameItemDataModel>();
			// Sorted ascending by OrderNumber, so entries numbered 3, 1, 2 come out as 1, 2, 3.
			// Each image reference is awaited in turn, one game at a time.
			foreach (var casualGame in games.CasualGames.OrderBy(o => o.OrderNumber))
			{
				res.Add(new CasualGameItemDataModel {StoreId = casualGame.StoreId, GameName = casualGame.GameName, Pfn = casualGame.PFN, ImageUri = await imageReferenceProvider(casualGame.ImageName) });
			}

			return res;
		}

		private Task<MsCasualGames> GetFromWebPrivate()
		{
			return _globalStorage.GetDataAsync<MsCasualGames>(UpSellGroup, UpSellKey, UpSellDataFile);
		}

		private async Task<string> GetReference(string imageName)
		{
			// Image names resolve under the LiveTiles folder, so "a.png" becomes LiveTiles\a.png
			// on Windows.
			return await _coreExceptionHelper.Execute(() =>
					_globalStorage.GetResourceReferenceAsync(UpSellGroup, UpSellKey,
						Path.Combine(UpSellImagesFolder, imageName)),
				null);
		}

		private Task<MsCasualGames> GetLocalResourcePrivate()
		{
			return _globalStorage.GetLocalDataAsync<MsCasualGames>(LocalResourcePath, UpSellDataFile, LocalResourceZipFile);
		}

		private async Task<string> GetLocalReference(string imageName)
		{
			return await _coreExceptionHelper.Execute(() =>
					_globalStorage.GetLocalResourceReferenceAsync(LocalResourcePath,
						Path.Combine(UpSellImagesFolder, imageName), LocalResourceZipFile),
				null);
		}
	}
}
