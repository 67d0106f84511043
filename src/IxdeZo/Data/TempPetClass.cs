/*
 * Builds a minimal IPetData whose skill list is made of assist attributes. Two parallel
 * comma-separated strings give the attribute IDs and their levels. The constructor never sets
 * PetID or PetName, so they stay 0 and null and PetModelName gives "Pet_0". The other members
 * return fixed values or plain settable properties.
 */
using System.Collections.Generic;
using IxdeZo.DataInterface;
using FensaVel;

namespace IxdeZo.Data
{
    public class TempPetClass : IPetData
    {
        public TempPetClass(string petAttri, string attriLevel)
        {
            List<ISkillData> mySkillData = new List<ISkillData>();
            List<int> attriList = new List<int>();
            List<int> levelList = new List<int>();

            // int.Parse throws on any part that is empty or not a number, such as the empty part
            // left by a trailing comma.
            var attriArray = petAttri.Split(',');

            foreach (var attri in attriArray)
            {
                attriList.Add(int.Parse(attri));
            }

            var attriLevelArray = attriLevel.Split(',');

            foreach (var attriLev in attriLevelArray)
            {
                levelList.Add(int.Parse(attriLev));
            }

            // The i-th ID pairs with the i-th level. For example, "3,5" with "2,4" gives attribute
            // 3 at level 2 and attribute 5 at level 4. A shorter level list throws at
            // levelList[i].
            for (int i = 0; i < attriList.Count; i++)
            {
                // Find returns null when no attribute has this ID, and the GetCopy call then
                // throws a NullReferenceException.
                PetAssistAttriInfo attriInfo = Singleton<PetManager>.Instance.AllAssistAttriInfo.Find(t => { return t.AttriID == attriList[i]; }).GetCopy();
                attriInfo.SetAttriLevel(levelList[i]);
                mySkillData.Add(attriInfo);
            }



            MySkillList = mySkillData;
        }

        #region 宠物属性

        public int PetID { get; private set; }

        public string PetName { get; private set; }

        #endregion

        #region 技能属性

        public List<ISkillData > MySkillList { get; set; }

        public float MoveSpeed
        {
            get { return 1.0f; }
        }

        public string PetModelName
        {
            get { return "Pet_" + PetID; }
        }

        public int MaterialID
        {
            get { return 2; }
        }
        public float Height { get; set; }
        public float ColliderRadius { get; set; }
        public float SkillInterval
        {
            get { return 1.0f; }
        }

        public float ScaleValue
        {
            get
            {
                return 1f;
            }
        }

        #endregion
       
    }
}
