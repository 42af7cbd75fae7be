/*
 * Saves and restores only the static LandscapesDataController.instance link. No field of the
 * component passed in is written or read. The link is written as a reference and read back
 * straight into the static field.
 */
using UnityEngine;
using Calletix;

namespace ES3Types
{
    [UnityEngine.Scripting.Preserve]
    [ES3PropertiesAttribute("instance")]
    public class ES3UserType_LandscapesDataController : ES3ComponentType
    {
        public static ES3Type Instance;

        public ES3UserType_LandscapesDataController() : base(typeof(Calletix.LandscapesDataController)) { Instance = this; priority = 1; }

        protected override void WriteComponent(object obj, ES3Writer writer)
        {
            // obj is ignored, so each saved LandscapesDataController records the same static
            // reference.
            writer.WritePropertyByRef("instance", Calletix.LandscapesDataController.instance);

        }

        protected override void ReadComponent<T>(ES3Reader reader, object obj)
        {
            foreach(var propertyName in reader.Properties)
            {
                switch(propertyName)
                {
                    
                    case "instance":
                        // No serializer is passed, so the reader picks one from the type argument.
                        // The result overwrites the static field for every user of it.
                        Calletix.LandscapesDataController.instance = reader.Read<Calletix.LandscapesDataController>();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            }
    }

    public class ES3UserType_LandscapesDataControllerArray : ES3ArrayType
	{
		public static ES3Type Instance;

        /// <summary>
        /// Depends on ES3UserType_LandscapesDataController.Instance already being set.
        /// </summary>
        public ES3UserType_LandscapesDataControllerArray() : base(typeof(Calletix.LandscapesDataController[]), ES3UserType_LandscapesDataController.Instance)
		{
			Instance = this;
		}
	}
}
