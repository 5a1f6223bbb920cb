/*
 * Shows a one-shot splash animation at a ground-level position and hides itself once the animation
 * stops. Awake records each material of active child mesh renderers together with its original
 * color, then deactivates the object; ShowBlood recolours those materials and Show restores them,
 * recolouring only when the mode changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterSplash : MonoBehaviour {
	private Animation anim;
	private GameObject gObj;
	private Transform trans;
	private List<Material> matList;
	private List<Color> colList;
	
	private void Awake() {
		anim = animation;
		gObj = gameObject;	
		trans = transform;
		matList = new List<Material>();
		colList = new List<Color>();
		foreach(MeshRenderer meshRenderer in GetComponentsInChildren<MeshRenderer>(true)) {
			if(meshRenderer.gameObject.activeSelf) {
				for(int w = 0; w < meshRenderer.materials.Length; w++)
				{
					Material tmpMaterial = meshRenderer.materials[w];
					matList.Add(tmpMaterial);
					colList.Add(tmpMaterial.color);
				}
			}
		}
		gObj.SetActive(false);
	}
	
	private void Hide() {
		gObj.SetActive(false);
	}
	
	private bool blood = false;
	
	public void Show(Vector3 pos) {
		if(blood)
		{
			blood = false;
			UpdateColor();
		}
		
		pos.y = 0;		
		trans.position = pos;			
		gObj.SetActive(true);	
		anim.Rewind();
		anim.Play();
	}
	public void ShowBlood(Vector3 pos) {
		if(!blood)
		{
			blood = true;
			UpdateColor();
		}
		pos.y = 0;		
		trans.position = pos;			
		gObj.SetActive(true);	
		anim.Rewind();
		anim.Play();
	}
	
	private void UpdateColor() {
		if(blood)
		{
			for(int i = 0; i < matList.Count; i++)
			{
				Color c = colList[i];
				// Swaps channels of the recorded color, so (0.2, 0.5, 0.9) becomes (0.9, 0.2,
				// 0.2); this constructor sets alpha to 1.
				matList[i].color = new Color(c.b, c.r, c.r);
			}
		}
		else
		{
			for(int i = 0; i < matList.Count; i++)
			{
				matList[i].color = colList[i];
			}
		}
	}
	
	private void Update() {

		if(!anim.isPlaying) {
			Hide();
		}
	}
}
