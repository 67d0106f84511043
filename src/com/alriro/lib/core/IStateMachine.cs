/*
 * Exposes a state machine's host MonoBehaviour and its current StateMapping as read-only
 * properties.
 */
using UnityEngine;

namespace com.alriro.lib.core
{
	public interface IStateMachine
	{
		MonoBehaviour Component { get; }
		StateMapping CurrentStateMap { get; }
	}
}
