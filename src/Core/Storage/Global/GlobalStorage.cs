/*
 * Loads JSON data and resource files either from a server or from zip archives under the install
 * folder. Server requests are addressed as base URI plus group/key/name. Data is deserialized
 * straight from the stream. Resources are copied into the local folder and returned as file URI
 * strings. URL and zip entry paths use forward slashes, while paths on disk use the platform
 * separator.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Torrarex.Win10.Core.Storage.Global
{
	public class GlobalStorage : IGlobalStorage
	{
		/// <summary>
		/// One static client is shared by every instance, so repeated calls reuse its connections.
		/// </summary>
		private static readonly HttpClient _httpClient = new HttpClient();
		private readonly Uri _serverUri;
		private readonly string _installFolder;
		private readonly string _localFolder;

		public GlobalStorage(Uri serverUri, string installFolder, string localFolder)
		{
			_serverUri = serverUri;
			_installFolder = installFolder;
			_localFolder = localFolder;
		}

		public async Task<T> GetDataAsync<T>(int group, int key, string fileName)
		{
			// With a base ending in "data/", group 1, key 2 and "a.json", this requests
			// ".../data/1/2/a.json".
			using (var stream = await _httpClient.GetStreamAsync($"{_serverUri}{group}/{key}/{fileName}"))
			{
				return await JsonSerializer.DeserializeAsync<T>(stream);
			}
		}

		public async Task<string> GetResourceReferenceAsync(int group, int key, string path)
		{
			using (var stream = await _httpClient.GetStreamAsync($"{_serverUri}{group}/{key}/{path.Replace('\\', '/')}"))
			{
				// The saved copy mirrors group/key/path under the local folder.
				return await SaveAsync(stream, Path.Combine($"{group}", $"{key}", path));
			}
		}

		public async Task<T> GetLocalDataAsync<T>(string localPath, string fileName, string zipFile)
		{
			using (var zip = OpenZip(localPath, zipFile))
			using (var stream = OpenEntry(zip, fileName))
			{
				return await JsonSerializer.DeserializeAsync<T>(stream);
			}
		}

		public async Task<string> GetLocalResourceReferenceAsync(string localPath, string path, string zipFile)
		{
			using (var zip = OpenZip(localPath, zipFile))
			using (var stream = OpenEntry(zip, path))
			{
				return await SaveAsync(stream, Path.Combine(ToLocalPath(localPath), path));
			}
		}

		private static string ToLocalPath(string path)
		{
			return path.Replace('\\', Path.DirectorySeparatorChar);
		}

		private ZipArchive OpenZip(string localPath, string zipFile)
		{
			return ZipFile.OpenRead(Path.Combine(_installFolder, ToLocalPath(localPath), zipFile));
		}

		private static Stream OpenEntry(ZipArchive zip, string name)
		{
			// A missing entry throws FileNotFoundException instead of yielding a null stream.
			return (zip.GetEntry(name.Replace('\\', '/')) ?? throw new FileNotFoundException(name)).Open();
		}

		private async Task<string> SaveAsync(Stream source, string path)
		{
			// GetFullPath normalizes the combined path. CreateDirectory makes any missing parent
			// folders, and File.Create overwrites an existing file.
			var file = Path.GetFullPath(Path.Combine(_localFolder, path));
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			using (var target = File.Create(file))
			{
				await source.CopyToAsync(target);
			}
			// AbsoluteUri gives a file URI string that callers can open by its LocalPath.
			return new Uri(file).AbsoluteUri;
		}
	}
}
