/*
 * Sets up one repeating segment of a level. Init picks a season from the index and shows the
 * matching decoration. It then loads 32 consecutive entries of GameScript.Instance.gameData into
 * the segment's boxes, moves the segment along z to index * 88 and randomises its scenery. The
 * first Init call gathers the boxes and spawns one scenery prefab under each child of slotsParent,
 * and later calls reuse them, so one Element can be moved to a new index. After game over, a
 * delayed coroutine hides everything unless the game board is showing again.
 */
using UnityEngine;
using System.Collections;

public class Element : MonoBehaviour
{
	/// <summary>
	/// LENGTH is the number of seasons and serves as the modulus when Init maps an index to a
	/// style.
	/// </summary>
	public enum Style
	{
		spring = 0x00,
		summer = 0x01,
		autumn = 0x02,
		winter = 0x03,

		LENGTH = 0x04,
	}

	public bool initialised = false;

	public Transform boxesParent;
	public Transform slotsParent;

	private Box[] boxes;
	private Scenery[] sceneries;

	public GameObject summerObj;
	public GameObject autumnObj;
	public GameObject winterObj;

	private Renderer rend;
	private Style myStyle;

	/// <summary>
	/// Spring shows the element's own renderer. Every other style hides that renderer and activates
	/// exactly one of the three season objects.
	/// </summary>
	private void InitStyle(Style style)
	{
		myStyle = style;
		switch (myStyle)
		{
			case Style.spring:
			{
				rend.enabled = true;
				summerObj.SetActive(false);
				autumnObj.SetActive(false);
				winterObj.SetActive(false);
				break;
			}
			case Style.summer:
			{
				rend.enabled = false;
				summerObj.SetActive(true);
				autumnObj.SetActive(false);
				winterObj.SetActive(false);
				break;
			}
			case Style.autumn:
			{
				rend.enabled = false;
				summerObj.SetActive(false);
				autumnObj.SetActive(true);
				winterObj.SetActive(false);
				break;
			}
			case Style.winter:
			{
				rend.enabled = false;
				summerObj.SetActive(false);
				autumnObj.SetActive(false);
				winterObj.SetActive(true);
				break;
			}
		}
	}

	private void Initialise()
	{
		// box state init
		boxes = new Box[boxesParent.childCount];
		// Boxes are found by child name, so boxesParent needs children named 0, 1, 2 and so on,
		// and Init needs at least 32 of them.
		for (int i = 0; i < boxes.Length; i++)
			boxes[i] = boxesParent.FindChild(i.ToString()).GetComponent<Box>();

		// scenery's init
		sceneries = new Scenery[slotsParent.childCount];
		for (int i = 0; i < slotsParent.childCount; i++)
		{
			GameObject o = Instantiate(GameScript.Instance.sceneryPrefab) as GameObject;
			o.transform.parent = slotsParent.GetChild(i);
			o.transform.localPosition = Vector3.zero;
			o.transform.localRotation = Quaternion.identity;
			sceneries[i] = o.GetComponent<Scenery>();
		}

		// element prefab init
		rend = renderer;
	}

	public void Init(int index)
	{
		// Two consecutive indices share a season and the cycle repeats every eight indices: index
		// 5 gives 5/2 = 2, which is autumn.
		Style style = (Style) ((index/2) % (int) Style.LENGTH);
		Debug.Log("index = " + index + ", style = " + (int) style);

		if (!initialised)
		{
			initialised = true;
			Initialise();
		}

		// init style
		InitStyle(style);

		int i = 0;
		for (int j = index * 32; j < index * 32 + 32; j++)
		{
			// Only index 0 reaches the first two branches. Its first 16 boxes get false, and the
			// next 16 get true when a roll of 0..99 exceeds 60 (39 in 100). From index 1 onward
			// every box rolls above 30 instead (69 in 100).
			switch (j < 16 ? 0 : j < 32 ? 1 : 2)
			{
				case 0:
				{
					boxes[i++].SetState(GameScript.Instance.gameData[j], false);
					break;
				}
				case 1:
				{
					boxes[i++].SetState(GameScript.Instance.gameData[j], Random.Range(0, 100) > 60);
					break;
				}
				case 2:
				{
					boxes[i++].SetState(GameScript.Instance.gameData[j], Random.Range(0, 100) > 30);
					break;
				}
			}
		}

		// moving this element's position forward
		transform.position = new Vector3(0, 0, index * 88f);

		// scenery blocks
		for (int j = 0; j < sceneries.Length; j++)
		{
			sceneries[j].SetRandom(myStyle);
		}
	}

	public Box GetBox(int index)
	{
		return boxes[index];
	}

	public void HideObjectsBecauseGameOver()
	{
		// Stopping by name first means a repeated call restarts the 0.75 second delay rather than
		// running two hides.
		StopCoroutine("HideObjectsBecauseGameOverCor");
		StartCoroutine("HideObjectsBecauseGameOverCor");
	}

	private IEnumerator HideObjectsBecauseGameOverCor()
	{
		yield return new WaitForSeconds(0.75f);
		// If play has returned to the game board during the delay, the segment stays visible.
		if (GameScript.Instance.currentBoard == GameScript.Boards.game) yield break;

		// hide objects
		rend.enabled = false;
		summerObj.SetActive(false);
		autumnObj.SetActive(false);
		winterObj.SetActive(false);
		for (int i = 0; i < boxes.Length; i++) boxes[i].Hide();
		for (int i = 0; i < sceneries.Length; i++) sceneries[i].SetState(-1);
	}
}
