namespace DRARITEC.Manipulation.ObjectDetector
{
	/// <summary>
	/// Keeps one shared detector per detector type, created on first use.
	/// </summary>
	public static class GameObjectDetectorFactory<T> where T : class, IGameObjectDetector, new()
	{
		private static T _instance;

		public static T Instance()
		{
			if (_instance == null)
			{
				_instance = new T();
			}
			return _instance;
		}
	}
}
