/*
 * Declares an empty Unity component that holds no state and runs no code.
 */
using UnityEngine;

namespace DunkMaster
{
	public class GameUpgrade : MonoBehaviour 
	{
	}
}
