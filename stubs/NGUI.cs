// Stand-in for NGUI (the UI kit the scenes are built with): widgets keep their colour, text and sprite
// state, and TweenPosition moves its object back and forth. Nothing is drawn; clicks come from the host.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName;
	public int width, height;
}

public class UIImageButton : MonoBehaviour
{
	public string normalSprite, hoverSprite, pressedSprite, disabledSprite;
}

public class UILocalize : MonoBehaviour
{
}

public static class Localization
{
	public static string language = "English";
}

public class TweenPosition : MonoBehaviour
{
	public Vector3 from, to;
	public float duration = 1f;

	float factor;

	void Update()
	{
		factor = (factor + Time.deltaTime / duration) % 2f;
		transform.localPosition = Vector3.Lerp(from, to, factor > 1f ? 2f - factor : factor);
	}
}
