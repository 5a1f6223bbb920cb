// Stands in for ex2D's sprite components: nothing is drawn, they hold what would be.
using UnityEngine;

public class exSprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class exSpriteFont : MonoBehaviour
{
	public string text = "";
	public Color topColor = Color.white;
	public Color botColor = Color.white;
	public Color shadowColor = Color.black;
}

public class exSpriteBorder : MonoBehaviour
{
	public float width;
	public float height;
}
