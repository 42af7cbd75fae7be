/*
 * Saves and restores a Calletix.MateBoxController's public mateBoxes list as a single property,
 * through a serializer for List<MateBox>, and registers an array serializer built on this one.
 */
using System.Collections.Generic;
using UnityEngine;
using Calletix;

namespace ES3Types
{
    [UnityEngine.Scripting.Preserve]
    [ES3PropertiesAttribute("mateBoxes")]
    public class ES3UserType_MateBoxController : ES3ComponentType
    {
        public static ES3Type Instance;

        public ES3UserType_MateBoxController() : base(typeof(Calletix.MateBoxController)) { Instance = this; priority = 1; }

        protected override void WriteComponent(object obj, ES3Writer writer)
        {
            var instance = (Calletix.MateBoxController)obj;
            
            // The serializer for List<MateBox> is looked up, or created on first use, each time a
            // controller is written.
            writer.WriteProperty("mateBoxes", instance.mateBoxes, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<Calletix.MateBox>), true));

        }

        protected override void ReadComponent<T>(ES3Reader reader, object obj)
        {
            var instance = (Calletix.MateBoxController)obj;
            // When mateBoxes is present, the field is replaced with the list the reader returns.
            // When it is absent, the controller's current list is kept.
            foreach(var propertyName in reader.Properties)
            {
                switch(propertyName)
                {
                    
                    case "mateBoxes":
                        instance.mateBoxes = reader.Read<System.Collections.Generic.List<Calletix.MateBox>>();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            }
    }

    public class ES3UserType_MateBoxControllerArray : ES3ArrayType
	{
		public static ES3Type Instance;

        /// <summary>
        /// Depends on ES3UserType_MateBoxController.Instance being set first.
        /// </summary>
        public ES3UserType_MateBoxControllerArray() : base(typeof(Calletix.MateBoxController[]), ES3UserType_MateBoxController.Instance)
		{
			Instance = this;
		}
	}
}
