// Stand-in for spine-unity's inspector attributes (they mark string fields as animation, slot or attachment
// names for the editor's pickers; they have no effect here).
using System;

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class SpineAttributeBase : Attribute
    {
        public string dataField = "";
        public string startsWith = "";
    }

    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string startsWith = "", string dataField = "")
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
        }
    }

    public class SpineSlot : SpineAttributeBase
    {
        public SpineSlot(string startsWith = "", string dataField = "")
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
        }
    }

    public class SpineAttachment : SpineAttributeBase
    {
        public string slotField = "";

        public SpineAttachment(bool currentSkinOnly = true, string slotField = "", string dataField = "")
        {
            this.slotField = slotField;
            this.dataField = dataField;
        }
    }
}
