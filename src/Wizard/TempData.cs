/*
 * Singleton MonoBehaviour with no members of its own beyond its base.
 */
using UnityEngine;
using Wizard;

namespace Wizard
{
	public class TempData : SingletonMonoBehaviour<TempData>
	{
	}
}
