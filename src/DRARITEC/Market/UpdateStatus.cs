/*
 * Result of an update: success, or which download step failed.
 */
namespace DRARITEC.Market
{
	public enum UpdateStatus
	{
		Success,
		DownloadManifestFailed,
		DownloadResourcesFailed
	}
}
