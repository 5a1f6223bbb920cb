/*
 * Fades a sprite in and out by lerping its alpha between CurrentColor and a transparent copy of
 * it, writing to an exSprite's color when one is attached and to the renderer's material
 * otherwise. Show and Hide only record a start time, set the direction and enable the component;
 * Update then runs the fade each frame and disables the component when done, so it stays enabled
 * only while a fade is running. At the end of a fade-out the exSprite is disabled or, without one,
 * the whole GameObject is deactivated.
 */
using UnityEngine;

public class SpriteAnim: MonoBehaviour
{
	private Color currentHideColor;
	
	public float speed = 0.5f;
	public bool show = false;
	public Color currentColor = Color.white;
	/// <summary>
	/// Setting through this property keeps currentHideColor in sync; assigning the currentColor
	/// field directly does not.
	/// </summary>
	public Color CurrentColor
	{
		get{
			return currentColor;
		}
		set{
			currentColor = value;
			currentHideColor = new Color(currentColor.r, currentColor.g, currentColor.b, 0f);
		}
	}
	
	public bool hideAtAwake = false;
	public bool showAnimAtAwake = false;

	[HideInInspector]private exSprite sprite;
	private float fadeStartTime;
	private float deltaTime;
	private Material myMat;
	private bool useExSprite = false;
	private bool awaked = false;
		
	
	private Color currentColorForUpdateFunction;

	void Awake(){
		awaked = true;
		sprite = GetComponent<exSprite>();
		if(sprite == null){
			useExSprite = false;
		}else{
			useExSprite = true;
		}
		myMat = renderer.material;
		CurrentColor = currentColor;
		if(hideAtAwake){
			show = false;
			if(useExSprite){
				sprite.color = currentHideColor;
			}else{
				myMat.color = currentHideColor;
			}
		}
		// Cleared before the optional Show so that only a requested fade leaves Update running.
		enabled = false;
		if(showAnimAtAwake){
			if(useExSprite){
				sprite.color = currentHideColor;
			}else{
				myMat.color = currentHideColor;
			}
			this.Show();
		}
	}
	
	public void ChangeTexture(Texture tex){
		myMat.mainTexture = tex;
	}
	
	public void HideImmediately(){		
		show = false;
		if(useExSprite){
			sprite.color = currentHideColor;
		}else{
			myMat.color = currentHideColor;
			gameObject.SetActive(false);
		}
	}
	
	public void Show(){
		fadeStartTime = Time.realtimeSinceStartup;
		show = true;
		if(useExSprite){
			sprite.enabled = true;
		}else{
			gameObject.SetActive(true);
		}
		enabled = true;
	}
	
	public void ShowWithoutAnim(){
		show = true;
		
		if(useExSprite){
			sprite.color = currentColor;
			sprite.enabled = true;
		}else{
			myMat.color = currentColor;
			gameObject.SetActive(true);
		}
	}
	
	public void Hide(){
		fadeStartTime = Time.realtimeSinceStartup;
		show = false;
		
		enabled = true;
	}
	
	/// <summary>
	/// Lerps from this frame's color toward the target with t equal to real seconds since Show or
	/// Hide times speed, so each frame covers a growing share of the remaining gap; with speed 0.5,
	/// t reaches 1 after two seconds. Real time keeps fades running while Time.timeScale is 0. The
	/// fade ends once alpha is within 0.03 of the target.
	/// </summary>
	void Update () {
		
		deltaTime = Time.realtimeSinceStartup - fadeStartTime;
		
		if(useExSprite){
			currentColorForUpdateFunction = sprite.color;
		}else{
			currentColorForUpdateFunction = myMat.color;
		}
				
		if(show == true){
			if(Mathf.Abs(currentColorForUpdateFunction.a - currentColor.a) > 0.03f)
			{
				if(useExSprite){
					sprite.color = Color.Lerp(currentColorForUpdateFunction, currentColor, deltaTime * speed);
				}else{
					myMat.color = Color.Lerp(currentColorForUpdateFunction, currentColor, deltaTime * speed);
				}
			}else{	
				if(useExSprite){
					sprite.color = currentColor;
				}else{
					myMat.color = currentColor;
				}
				enabled = false;
			}
		}else{
			if(Mathf.Abs(currentColorForUpdateFunction.a - currentHideColor.a) > 0.03f)
			{
				if(useExSprite){
					sprite.color = Color.Lerp(currentColorForUpdateFunction, currentHideColor, deltaTime * speed);
				}else{
					myMat.color = Color.Lerp(currentColorForUpdateFunction, currentHideColor, deltaTime * speed);
				}
			}else{
				if(useExSprite){
					sprite.color = currentHideColor;
					sprite.enabled = false;
				}else{
					myMat.color = currentHideColor;
					gameObject.SetActive(false);
				}
				enabled = false;
			}
		}
		
	}
}
