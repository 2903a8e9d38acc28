/*
 * Enums describing Xcode project file types, source tree roots and property kinds; two are
 * internal, PBXSourceTree is public.
 */
namespace UnityEditor.XCodeAPI
{
	internal enum PBXFileType
	{
		NotBuildable,
		Framework,
		Source,
		Resource,
		CopyFile
	}

	public enum PBXSourceTree
	{
		Absolute,
		Group,
		Build,
		Developer,
		Sdk,
		Source
	}

	internal enum PropertyType
	{
		Regular,
		RegularList,
		CommentedGuid,
		CommentedGuidList,
		BuildPropertiesList,
		ProjectAttributeList,
		ProjectReferenceList,
		None
	}
}
