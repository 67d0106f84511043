/*
 * Lets Lua scripts create, read, write and call into IxdeZo.Data.PetActivityManager through xLua.
 * __Register fills the instance tables with method, getter and setter callbacks, then builds a
 * class table whose call runs __CreateInstance. Each callback gets the ObjectTranslator bound to
 * the calling Lua state and takes the target object from stack slot 1. Getters push one value and
 * return 1. Setters read the new value from slot 2 and return 0, and the wrapped methods push
 * nothing and return 0. A C# exception inside a try block is passed back to Lua through
 * luaL_error, with the exception text in the message.
 */
namespace XLua.CSObjectWrap
{
    using System;
    using XLua;
    using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

    /// <summary>
    /// Holds only static callbacks in the lua_CSFunction shape: each takes the Lua state pointer
    /// and returns the number of results it left on the Lua stack.
    /// </summary>
    public class IxdeZoDataPetActivityManagerWrap
    {
        /// <summary>
        /// Runs for a given Lua state before scripts in that state can use these members. It fills
        /// the instance side first (Begin/EndObjectRegister), then the class side
        /// (Begin/EndClassRegister).
        /// </summary>
        public static void __Register(IntPtr L)
        {
            // Every callback looks up the translator for its own state in the same way, so the
            // callbacks stay tied to whichever state calls them.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // The counts 0, 10, 10 and 7 are the metamethod, method, getter and setter counts.
            // They match the entries registered below: ten methods, ten getters and seven setters.
            // Keep them in step when entries are added or removed.
            Utils.BeginObjectRegister(typeof(IxdeZo.Data.PetActivityManager), L, translator, 0, 10, 10, 7, -1);
            // Each name registered under METHOD_IDX is the name Lua uses with colon syntax, such
            // as mgr:InitNewHeroData(), and it maps to the matching _m_ callback.
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "InitNewHeroData", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._m_InitNewHeroData));
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "InitLocalData", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._m_InitLocalData));
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "AskForActivityData", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._m_AskForActivityData));
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "InitEventListener", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._m_InitEventListener));
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "RefreshDrawingGenius", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._m_RefreshDrawingGenius));
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "PurchaseOnce", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._m_PurchaseOnce));
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "PurchaseTence", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._m_PurchaseTence));
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ResetActivity", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._m_ResetActivity));
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Save", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._m_Save));
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Load", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._m_Load));
            // Ten getters are registered, but only seven of these names get a setter below.
            // TencePrice, OncePrice and IsDrawingFree have no SETTER_IDX entry in this wrapper.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "PurchaseTimes", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._g_get_PurchaseTimes));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "TencePrice", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._g_get_TencePrice));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "OncePrice", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._g_get_OncePrice));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "IsDrawingFree", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._g_get_IsDrawingFree));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "PetActivityVersion", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._g_get_PetActivityVersion));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "AllScore", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._g_get_AllScore));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "AllPetChestInfo", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._g_get_AllPetChestInfo));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "RankRewardList", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._g_get_RankRewardList));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "PetRewardList", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._g_get_PetRewardList));
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "SuperRewardList", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._g_get_SuperRewardList));
            // Each setter callback reads the object from slot 1 and the value being assigned from
            // slot 2.
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "PurchaseTimes", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._s_set_PurchaseTimes));
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "PetActivityVersion", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._s_set_PetActivityVersion));
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "AllScore", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._s_set_AllScore));
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "AllPetChestInfo", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._s_set_AllPetChestInfo));
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "RankRewardList", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._s_set_RankRewardList));
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "PetRewardList", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._s_set_PetRewardList));
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "SuperRewardList", new LuaCSFunction(IxdeZoDataPetActivityManagerWrap._s_set_SuperRewardList));
            // Passes null for every indexer, base-type and array hook, so this type adds no custom
            // lookup beyond the tables filled above.
            Utils.EndObjectRegister(typeof(IxdeZo.Data.PetActivityManager), L, translator, null, null, null, null, null);
            // Takes one class field (UnderlyingSystemType below) and zero static getters and
            // setters. __CreateInstance is the creator, so calling the class table from Lua builds
            // a new instance.
            Utils.BeginClassRegister(typeof(IxdeZo.Data.PetActivityManager), L, new LuaCSFunction(IxdeZoDataPetActivityManagerWrap.__CreateInstance), 1, 0, 0);
            // Gives Lua scripts the System.Type of PetActivityManager under the name
            // UnderlyingSystemType.
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UnderlyingSystemType", typeof(IxdeZo.Data.PetActivityManager));
            Utils.EndClassRegister(typeof(IxdeZo.Data.PetActivityManager), L, translator);
        }

        /// <summary>
        /// Marks the method as a native callback so that ahead-of-time compiled platforms can
        /// invoke it from the Lua runtime.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int __CreateInstance(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                // When Lua calls the class table, the table itself arrives as the first argument.
                // PetActivityManager() therefore gives a stack top of 1 and builds an object.
                // PetActivityManager(5) gives a top of 2 and falls through to the error below.
                if (LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    IxdeZo.Data.PetActivityManager obj = new IxdeZo.Data.PetActivityManager();
                    // Pushes the new instance and returns 1, so it becomes the single result of
                    // the Lua call.
                    translator.Push(L, obj);
                    return 1;
                }
            }
            catch (Exception exception)
            {
                // The message joins a fixed prefix with the exception's full text, stack trace
                // included, so the Lua side sees where in C# the failure happened.
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            // Reached only when the argument count is not exactly one, because a successful
            // construction returns inside the try block.
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to IxdeZo.Data.PetActivityManager constructor!");
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_AllPetChestInfo(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                // Slot 1 holds the object the property is read from. A value of another type makes
                // the cast throw, and the catch turns that into a Lua error. A null result makes
                // the property access throw instead.
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                // The dictionary keyed by int goes through the translator's general Push, which
                // chooses how the object appears in Lua.
                translator.Push(L, manager.AllPetChestInfo);
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_AllScore(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                // AllScore goes through the generic Push rather than a raw integer push. Its
                // setter likewise reads an ObscuredInt through Get<ObscuredInt>, not
                // xlua_tointeger.
                translator.Push(L, manager.AllScore);
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_IsDrawingFree(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                // lua_pushboolean hands Lua a native boolean, so scripts can test the value
                // directly in an if statement.
                LuaDLL.Lua.lua_pushboolean(L, manager.IsDrawingFree);
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_OncePrice(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                // OncePrice and TencePrice are only read through this wrapper; the translator's
                // Push decides their Lua form.
                translator.Push(L, manager.OncePrice);
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_PetActivityVersion(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                // xlua_pushinteger pushes a plain Lua integer. This matches the setter, which
                // reads the value back with xlua_tointeger.
                LuaDLL.Lua.xlua_pushinteger(L, manager.PetActivityVersion);
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_PetRewardList(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                translator.Push(L, manager.PetRewardList);
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_PurchaseTimes(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                // This getter and _s_set_PurchaseTimes use the same generic translator path, so a
                // value read here can be assigned back unchanged.
                translator.Push(L, manager.PurchaseTimes);
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_RankRewardList(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                // The reward lists are pushed as C# objects through the translator, not turned
                // into Lua tables by this code.
                translator.Push(L, manager.RankRewardList);
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_SuperRewardList(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                translator.Push(L, manager.SuperRewardList);
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_TencePrice(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                translator.Push(L, manager.TencePrice);
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _m_AskForActivityData(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // The instance is fetched before the try block, so only exceptions thrown from this
            // line onward inside the try reach the catch below.
            IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
            try
            {
                manager.AskForActivityData();
                // Returns 0 because the method's result, if any, is not pushed; Lua callers read
                // state back through the getters.
                return 0;
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _m_InitEventListener(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
            try
            {
                // Nothing here stops a second call; whether listeners pile up depends on
                // InitEventListener itself.
                manager.InitEventListener();
                return 0;
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _m_InitLocalData(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
            try
            {
                // The wrapper enforces no order among InitLocalData, InitNewHeroData, Load and
                // AskForActivityData. The order in which Lua calls them is left to the scripts.
                manager.InitLocalData();
                return 0;
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _m_InitNewHeroData(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
            try
            {
                // Takes no arguments, so anything Lua passes after the instance is left unread on
                // the stack.
                manager.InitNewHeroData();
                return 0;
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _m_Load(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
            try
            {
                // Load and Save take no path or data from Lua, so where the data is kept is
                // decided entirely inside the manager.
                manager.Load();
                return 0;
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _m_PurchaseOnce(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
            try
            {
                // Gives no success or failure result to Lua. An exception raised by the purchase
                // becomes a Lua error, and otherwise the call simply returns nothing.
                manager.PurchaseOnce();
                return 0;
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _m_PurchaseTence(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
            try
            {
                // Works like PurchaseOnce, calling PurchaseTence with no arguments from Lua.
                manager.PurchaseTence();
                return 0;
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _m_RefreshDrawingGenius(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
            try
            {
                // Slot 2 is read as a LitJson.JsonData through the translator. Lua must therefore
                // pass a JsonData object, as in mgr:RefreshDrawingGenius(json), and a value the
                // translator cannot convert leads to an exception or a failed cast.
                LitJson.JsonData data = (LitJson.JsonData) translator.GetObject(L, 2, typeof(LitJson.JsonData));
                manager.RefreshDrawingGenius(data);
                return 0;
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _m_ResetActivity(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
            try
            {
                // Takes no arguments and pushes no result, like the other parameterless methods
                // above.
                manager.ResetActivity();
                return 0;
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _m_Save(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
            try
            {
                // Save has no result for Lua either, so a script learns about a failed save only
                // through a raised exception.
                manager.Save();
                return 0;
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_AllPetChestInfo(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                // Replaces the whole dictionary reference on the manager rather than merging
                // entries. The translator converts slot 2 to Dictionary<int, RankChestInfo>, and
                // the cast throws if the object has a different runtime type.
                manager.AllPetChestInfo = (System.Collections.Generic.Dictionary<int, IxdeZo.Data.RankChestInfo>) translator.GetObject(L, 2, typeof(System.Collections.Generic.Dictionary<int, IxdeZo.Data.RankChestInfo>));
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_AllScore(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                CodeStage.AntiCheat.ObscuredTypes.ObscuredInt num;
                // Get<ObscuredInt> fills num through the out parameter from slot 2 before the
                // property is assigned.
                translator.Get<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>(L, 2, out num);
                manager.AllScore = num;
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_PetActivityVersion(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                // xlua_tointeger turns the Lua value in slot 2 into an integer before it is
                // assigned, matching the integer push in the getter.
                manager.PetActivityVersion = LuaDLL.Lua.xlua_tointeger(L, 2);
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_PetRewardList(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                // PetRewardList and SuperRewardList share the element type PetActivityRewardInfo,
                // but each setter assigns only its own property.
                manager.PetRewardList = (System.Collections.Generic.List<IxdeZo.Data.PetActivityRewardInfo>) translator.GetObject(L, 2, typeof(System.Collections.Generic.List<IxdeZo.Data.PetActivityRewardInfo>));
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_PurchaseTimes(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                CodeStage.AntiCheat.ObscuredTypes.ObscuredInt num;
                // Uses the same ObscuredInt read as the AllScore setter, so the assigned value
                // never passes through a plain int variable here.
                translator.Get<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>(L, 2, out num);
                manager.PurchaseTimes = num;
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_RankRewardList(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                // Expects a List<RankRewardInfo> object in slot 2; the translator must be able to
                // produce that list type from what Lua passed.
                manager.RankRewardList = (System.Collections.Generic.List<IxdeZo.Data.RankRewardInfo>) translator.GetObject(L, 2, typeof(System.Collections.Generic.List<IxdeZo.Data.RankRewardInfo>));
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_SuperRewardList(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            try
            {
                IxdeZo.Data.PetActivityManager manager = (IxdeZo.Data.PetActivityManager) translator.FastGetCSObj(L, 1);
                // Assigns the converted list as a whole, which replaces the manager's previous
                // SuperRewardList reference.
                manager.SuperRewardList = (System.Collections.Generic.List<IxdeZo.Data.PetActivityRewardInfo>) translator.GetObject(L, 2, typeof(System.Collections.Generic.List<IxdeZo.Data.PetActivityRewardInfo>));
            }
            catch (Exception exception)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + exception);
            }
            return 0;
        }
    }
}
