/*
 * Calls the functions of the Lua global table LuaData (Init, Save, Load, LoadFromServer, Refresh,
 * Reset) from C#. Each public method looks up its function by path in LuaBehavManager's shared
 * environment on first use and caches the delegate in a field. If the lookup yields null, the call
 * does nothing and the next call looks it up again. ClearLuaDelegate drops every cached delegate
 * so the environment can be disposed or reloaded, and calls after that look them up afresh.
 */
using FensaVel.UI;
using XLua;

namespace IxdeZo.Lua
{
    // lua数据管理器, 用于调用lua侧的数据初始化、存取与重置
    public class LuaDataManager : Singleton<LuaDataManager>
    {
        /// <summary>
        /// Null means the function has either not been looked up yet or was not found, so a missing
        /// Lua function costs a new path lookup on every call.
        /// </summary>
        private DataVoidDelegate _initLuaData = null;
        private DataVoidDelegate _saveLuaData = null;
        private DataVoidDelegate _loadLuaData = null;
        private DataVoidDelegate _refreshLuaData = null;
        private DataVoidDelegate _resetLuaData = null;
	    private DataStringDelegate _loadLuaDataFromServer;

	    /// <summary>
	    /// [CSharpCallLua] marks these delegate types for xLua so that a Lua function can be
	    /// converted to one of them.
	    /// </summary>
	    [CSharpCallLua]
        public delegate void DataVoidDelegate();

		[CSharpCallLua]
	    public delegate void DataStringDelegate(string jsonData);

		public void InitLuaDataForNewHero()
        {
            if (_initLuaData == null)
                _initLuaData = LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<DataVoidDelegate>("LuaData.Init");
            if (_initLuaData != null)
                _initLuaData();
        }

        public void SaveLuaData()
        {
            if (_saveLuaData == null)
                _saveLuaData = LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<DataVoidDelegate>("LuaData.Save");
            if (_saveLuaData != null)
                _saveLuaData();
        }

        public void LoadLuaData()
        {
            if (_loadLuaData == null)
                _loadLuaData = LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<DataVoidDelegate>("LuaData.Load");
            if (_loadLuaData != null)
                _loadLuaData();
        }

	    /// <summary>
	    /// The JSON string is handed to LuaData.LoadFromServer unchanged and is not parsed on the
	    /// C# side.
	    /// </summary>
	    public void LoadLuaDataFromServer(string jsonData)
	    {
		    if (_loadLuaDataFromServer == null)
			    _loadLuaDataFromServer = LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<DataStringDelegate>("LuaData.LoadFromServer");
		    if (_loadLuaDataFromServer != null)
			    _loadLuaDataFromServer(jsonData);
	    }

		public void RefreshLuaData()
        {
            if (_refreshLuaData == null)
                _refreshLuaData = LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<DataVoidDelegate>("LuaData.Refresh");
            if (_refreshLuaData != null)
                _refreshLuaData();
        }

        /// <summary>
        /// Releases the cached delegates (LuaBehavManager, before it disposes the environment); the
        /// next call looks each one up again.
        /// </summary>
        public void ClearLuaDelegate()
        {
            _initLuaData = _saveLuaData = _loadLuaData = _refreshLuaData = _resetLuaData = null;
            _loadLuaDataFromServer = null;
        }

        public void ResetLuaData()
        {
            if (_resetLuaData == null)
                _resetLuaData = LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<DataVoidDelegate>("LuaData.Reset");
            if (_resetLuaData != null)
                _resetLuaData();
        }
    }
}
