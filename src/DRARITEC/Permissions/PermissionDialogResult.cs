/*
 * Outcome of a permission dialog: allowed, denied, or always denied.
 */
namespace DRARITEC.Permissions
{
	public enum PermissionDialogResult
	{
		Allowed,
		AlwaysDenied,
		Denied
	}
}
