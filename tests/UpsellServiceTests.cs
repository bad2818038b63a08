/*
 * Integration tests run UpsellService against a test server and the output folder. Each test gets
 * a fresh temporary local folder. They check three cases: server games in expected order with
 * their images saved, bundled zip games when the server path has none, and an empty list when
 * neither source exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Torrarex.Win10.Core.Errors;
using Torrarex.Win10.Core.Storage.Global;
using Xunit;

namespace Torrarex.Win10.Upsell.Tests
{
	public class UpsellServiceTests
	{
		private const string Server = "http://127.0.0.1:8765/";

		private static UpsellService Create(string serverUri, string installFolder)
		{
			// A new GUID folder keeps images saved by different tests apart.
			var localFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			return new UpsellService(new GlobalStorage(new Uri(serverUri), installFolder, localFolder), new CoreExceptionHelper());
		}

		[Fact]
		public async Task ServerGamesComeByOrderNumberWithSavedImages()
		{
			var service = Create(Server, AppContext.BaseDirectory);
			var games = (await service.GetGamesList()).ToList();
			Assert.Equal(new[] { "Stub Solitaire", "Stub Mahjong", "Stub Sudoku" }, games.Select(g => g.GameName));
			Assert.Equal(("9STUB001", "Stub.Solitaire_1"), (games[0].StoreId, games[0].Pfn));
			Assert.All(games.Take(2), g => Assert.True(File.Exists(new Uri(g.ImageUri).LocalPath)));
			Assert.Null(games[2].ImageUri);
			Assert.True(await service.IsOnlineData());
		}

		[Fact]
		public async Task BundledGamesWhenServerHasNone()
		{
			// Appending "none/" targets a server path without data, so the games must come from
			// bundled data.
			var service = Create(Server + "none/", AppContext.BaseDirectory);
			var games = (await service.GetGamesList()).ToList();
			Assert.Equal(new[] { "Bundled Blocks", "Bundled Cards" }, games.Select(g => g.GameName));
			Assert.All(games, g => Assert.True(File.Exists(new Uri(g.ImageUri).LocalPath)));
			Assert.False(await service.IsOnlineData());
		}

		[Fact]
		public async Task EmptyListWithoutEitherSource()
		{
			// A fresh temp folder as install folder means no bundled zip exists either.
			var service = Create(Server + "none/", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
			Assert.Empty(await service.GetGamesList());
		}
	}
}
