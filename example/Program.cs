/*
 * Runs the upsell service once. The server base URI comes from the first argument and saved images
 * go under the temp folder. It prints the online flag and then every game's fields.
 */
#:project ../src/Torrarex.Win10.Upsell.csproj
#:property PublishAot=false
using Torrarex.Win10.Core.Errors;
using Torrarex.Win10.Core.Storage.Global;
using Torrarex.Win10.Upsell;

// The URI is joined to paths by plain concatenation, so it needs a trailing slash.
var storage = new GlobalStorage(new Uri(args[0]), AppContext.BaseDirectory, Path.Combine(Path.GetTempPath(), "Torrarex.Win10.Upsell"));
var service = new UpsellService(storage, new CoreExceptionHelper());
Console.WriteLine($"Online: {await service.IsOnlineData()}");
foreach (var game in await service.GetGamesList())
{
	Console.WriteLine($"{game.GameName} | {game.StoreId} | {game.Pfn} | {game.ImageUri}");
}
