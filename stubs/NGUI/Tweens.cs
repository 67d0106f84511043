// Stand-in for NGUI's TweenPosition, TweenScale and SpringPanel. LuaGenConfig names them for Lua;
// no C# file calls a member of theirs, so they exist as components only.
using UnityEngine;

public class TweenPosition : MonoBehaviour { }

public class TweenScale : MonoBehaviour { }

public class SpringPanel : MonoBehaviour { }
