/*
 * Server members take a numeric group and key. Local members take an install-relative folder and a
 * zip file name.
 */
using System.Threading.Tasks;

namespace Torrarex.Win10.Core.Storage.Global
{
	public interface IGlobalStorage
	{
		Task<T> GetDataAsync<T>(int group, int key, string fileName);
		Task<string> GetResourceReferenceAsync(int group, int key, string path);
		Task<T> GetLocalDataAsync<T>(string localPath, string fileName, string zipFile);
		Task<string> GetLocalResourceReferenceAsync(string localPath, string path, string zipFile);
	}
}
