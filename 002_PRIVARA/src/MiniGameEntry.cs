/*
 * Tags an object with the mini game it belongs to, GigglePigs by default.
 */
using PRIVARA.iBook;
using UnityEngine;

public class MiniGameEntry : MonoBehaviour
{
	public MiniGameName NameOfTheGame = MiniGameName.GigglePigs;
}
