using UnityEngine;

/// <summary>
/// Holds the stage definitions, one entry per stage, in play order.
/// </summary>
public class StageListController : MonoBehaviour {

	[System.Serializable]
	public class StageDefinition
	{
		public Vector2 stageSize;
		public string challenge;
		public string color;
	}

	public StageDefinition[] stageDefinition;
}
