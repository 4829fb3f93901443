using System;
using System.Collections.Generic;
using PRIVARA.Common.BI;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.EventSystem.Events;
using PRIVARA.iBook;
using UnityEngine;

/// <summary>
/// A place where all the pieces of the puzzle are kept.
/// </summary>
public class PuzzleGame : MonoBehaviour
{
	
	/// <summary>
	/// All the objects and their correct position.
	/// </summary>
	public List<PuzzleObject> puzzleObjects;	
	/// <summary>
	/// Maximum distance on each of x and y, in local units, at which a piece counts as placed and
	/// snaps into its slot.
	/// </summary>
	public float DISTANCE_FROM_SLOT = 15f;
	
	/// <summary>
	/// The name of the sound that will be played after a correct placing of a puzzle object.
	/// </summary>
	public string gameClickSound = "minkusGameClick";
	/// <summary>
	/// Played once, on the first frame in which every piece is in its slot.
	/// </summary>
	public string gameSucceededSound = "minkusGameSucceed";
	
	/// <summary>
	/// Sprite elements in the game. This info is used in the SetMax calculus, which sets the
	/// correct z position for each sprite element at the end of a drag operation.
	/// </summary>
	public List<GameObject> objects = new List<GameObject>();
	
	/// <summary>
	/// Offset for the z axis between sprite elements during drag and 
	/// at the end of a drag operation.
	/// </summary>
	public int zMultiplier = -10;	

	/// <summary>
	/// When false, a placed piece has its drag component disabled so it can no longer be moved.
	/// </summary>
	public bool ModifyAfterPlacing;


	/// <summary>
	/// Looks the instance up once on first access and throws if the scene has none, so callers
	/// never get null.
	/// </summary>
	public static PuzzleGame Instance
	{
		get
		{
			if (_instance == null) {_instance = (PuzzleGame)FindObjectOfType(typeof(PuzzleGame));}
			if (_instance == null) {throw new MissingReferenceException("PuzzleGame is missing");}
			return _instance;
		}
	}

	/// <summary>
	/// Checks every piece each frame; a null entry or any piece outside its slot keeps the puzzle
	/// unfinished.
	/// </summary>
	public void Update()
	{
		this._isFinished = true;
		foreach (PuzzleObject puzzleObject in this.puzzleObjects)
		{
			if (puzzleObject != null)
			{
				if (Math.Abs(puzzleObject.puzzleObject.transform.localPosition.x - puzzleObject.puzzlePosition.x)< DISTANCE_FROM_SLOT)
				{
				   if (Math.Abs(puzzleObject.puzzleObject.transform.localPosition.y - puzzleObject.puzzlePosition.y) < DISTANCE_FROM_SLOT)
					{
						
						// The z is kept so the snap changes only x and y and leaves the drag depth
						// ordering untouched.
						var localPositionZ = puzzleObject.puzzleObject.transform.localPosition.z;
						// The click plays only on the transition into place, not on every frame
						// the piece rests there.
						if (!puzzleObject.puzzleInPlace)
						{
							AudioController.Play(gameClickSound);
						}
						
						puzzleObject.puzzleObject.transform.localPosition = 
							new Vector3(puzzleObject.puzzlePosition.x, 
							            puzzleObject.puzzlePosition.y, 
							            puzzleObject.puzzleObject.transform.localPosition.z);
						
						puzzleObject.puzzleObject.transform.localPosition = 
							new Vector3(puzzleObject.puzzleObject.transform.localPosition.x, 
							            puzzleObject.puzzleObject.transform.localPosition.y, 
							            localPositionZ);
						
						if (!puzzleObject.puzzleInPlace)
						{
							puzzleObject.puzzleInPlace = true;
							// Reported only once per piece, because puzzleInPlace is set just
							// above and never cleared here.
							TRCBI.SendInteraction("p17.PieceCorrect:" + puzzleObject.puzzleObject.name, ReaderManager.CurrentReader.ReaderId);
						}

						if (!ModifyAfterPlacing)
						{
							puzzleObject.puzzleObject.GetComponent<UIDragPuzzleObject>().enabled = false;
						}
						continue;
					}
					this._isFinished = false;
					continue;
				}
				this._isFinished = false;
				continue;
			}
			else
			{
				this._isFinished = false;
			}
		}

		// _isFirstFinishedFrame makes the success sound, event and report fire once, even though
		// the check keeps running each frame.
		if (this._isFinished && this._isFirstFinishedFrame)
		{
			AudioController.Play(gameSucceededSound);
			this._isFirstFinishedFrame = false;
			this.PostEvent(new PuzzleFinishedEvent());
			TRCBI.SendInteraction("p17.PuzzleComplete", ReaderManager.CurrentReader.ReaderId);
		}
	}

	/// <summary>
	/// Brings objSprite to the top depth and shifts every sprite above it down by one, so depths
	/// stay unique. Example: depths 1,2,3 with 1 selected become 1,2 for the others and 3 for the
	/// selected.
	/// </summary>
	public void SetMax(UISprite objSprite)
	{
		var max = 0;

		// Compute max depth out of all objects.
		foreach (GameObject teamMateSprite in objects)
		{
			if (teamMateSprite.GetComponent<UISprite>().depth > max)
			{
				max = teamMateSprite.GetComponent<UISprite>().depth;
			}
		}

		// Push the depth down for all objects which are over the selected object.
		foreach (GameObject teamMateSprite in objects)
		{
			var tmpDepth = teamMateSprite.GetComponent<UISprite>().depth;
			if (tmpDepth > objSprite.depth)
			{
				teamMateSprite.GetComponent<UISprite>().depth--;
				tmpDepth = teamMateSprite.GetComponent<UISprite>().depth;
				// z follows depth times zMultiplier, so with -10 a depth of 3 sits at z -30, in
				// front of lower depths.
				teamMateSprite.transform.localPosition = new Vector3(
					teamMateSprite.transform.localPosition.x,
					teamMateSprite.transform.localPosition.y,
					tmpDepth * zMultiplier);
			}
		}

		// Move selected object to the top.
		objSprite.depth = max;
		objSprite.gameObject.transform.localPosition = new Vector3(
			objSprite.gameObject.transform.localPosition.x,
			objSprite.gameObject.transform.localPosition.y,
			objSprite.depth * zMultiplier);
	}

	private static PuzzleGame _instance;
	/// <summary>
	/// Cleared after the completion is reported and never set back, so completion fires once per
	/// component lifetime.
	/// </summary>
	private bool _isFirstFinishedFrame = true;
	private bool _isFinished;

}

[Serializable]
public class PuzzleObject
{
	/// <summary>
	/// Object to be positioned in a puzzle slot. 
	/// </summary>
	public GameObject puzzleObject;
	
	/// <summary>
	/// Correct local slot; only x and y are compared, z is ignored.
	/// </summary>
	public Vector3 startingPosition;

	/// <summary>
	/// Correct position in the puzzle.
	/// </summary>
	public Vector3 puzzlePosition;

	/// <summary>
	/// Set once the piece first snaps; Update never resets it.
	/// </summary>
	public bool puzzleInPlace;
}
