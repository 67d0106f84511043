using System;
using UnityEngine;
namespace com.alriro.lib.core
{
	//this is the list of names that can be associated with an action
	public enum FSMActionName { Enter, Exit, Finally, Update }


	/// <summary>
	/// Handlers take a BaseMessage and report their outcome as a Boolean.
	/// </summary>
	public delegate Boolean MessageHandlerDelegate( BaseMessage message );

}
