namespace EVROVIA
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Hit point label of an obstacle: its RectTransform and the Text on the same object.
	/// </summary>
	public class UITextComponent
	{
		public RectTransform Rect;
		public Text Text;

		public UITextComponent(GameObject hpObj)
		{
			Rect = hpObj.GetComponent<RectTransform>();
			Text = hpObj.GetComponent<Text>();
		}
	}
}
