namespace Wizard
{
	public partial class DeckData
	{
		//! The class name shown for a class and a My Rotation id: "Class (rotation)", the class alone without a known rotation.
		public static string GetClassName(int classId, string myRotationId)
		{
			return CreateMyRotationClassName(classId, Data.MyRotationAllInfo != null ? Data.MyRotationAllInfo.Get(myRotationId) : null);
		}

		//! The class name of this deck with its My Rotation.
		public string GetMyRotationClassName()
		{
			return GetClassName(_classId, MyRotationId);
		}
	}
}
