/*
 * Saves and restores a Calletix.LandscapeManager: the static LandscapeManager.instance link, plus
 * four private int lists of unlocked ground, water, wallpaper and box-base skin indexes. The
 * static link is written by reference. The private lists are reached by field name through
 * reflection, so those strings have to match the field names exactly.
 */
using System.Collections.Generic;
using UnityEngine;
using Calletix;

namespace ES3Types
{
    [UnityEngine.Scripting.Preserve]
    [ES3PropertiesAttribute("instance", "unlockedGroundSkinIndexes", "unlockedWaterSkinIndexes", "unlockedWallpaperSkinIndexes", "unlockedBoxBaseIndexes")]
    public class ES3UserType_LandscapeManager : ES3ComponentType
    {
        public static ES3Type Instance;

        public ES3UserType_LandscapeManager() : base(typeof(Calletix.LandscapeManager)) { Instance = this; priority = 1; }

        protected override void WriteComponent(object obj, ES3Writer writer)
        {
            var instance = (Calletix.LandscapeManager)obj;
            
            // Writes the class-wide static field rather than anything taken from obj, so every
            // saved LandscapeManager carries the same reference.
            writer.WritePropertyByRef("instance", Calletix.LandscapeManager.instance);

            // WritePrivateField finds the non-public field by this exact name. A rename of any of
            // these fields has to be made here and in the matching cases of ReadComponent
            // together.
            writer.WritePrivateField("unlockedGroundSkinIndexes", instance);
            writer.WritePrivateField("unlockedWaterSkinIndexes", instance);
            writer.WritePrivateField("unlockedWallpaperSkinIndexes", instance);
            writer.WritePrivateField("unlockedBoxBaseIndexes", instance);

        }

        protected override void ReadComponent<T>(ES3Reader reader, object obj)
        {
            // This local named instance is the component being filled. The "instance" case below
            // sets the static LandscapeManager.instance instead.
            var instance = (Calletix.LandscapeManager)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
                    
                    case "instance":
                        // Replaces the static field with whatever the stored reference resolves
                        // to, which changes it for every other user of LandscapeManager.instance.
                        Calletix.LandscapeManager.instance = reader.Read<Calletix.LandscapeManager>(ES3UserType_LandscapeManager.Instance);
                        break;
                    case "unlockedGroundSkinIndexes":
                        // SetPrivateField takes and returns the target as object. The result is
                        // cast back and reassigned, so later cases work on the object it returned.
                        instance = (Calletix.LandscapeManager)reader.SetPrivateField("unlockedGroundSkinIndexes", reader.Read<System.Collections.Generic.List<System.Int32>>(), instance);
                        break;
                    case "unlockedWaterSkinIndexes":
                        instance = (Calletix.LandscapeManager)reader.SetPrivateField("unlockedWaterSkinIndexes", reader.Read<System.Collections.Generic.List<System.Int32>>(), instance);
                        break;
                    case "unlockedWallpaperSkinIndexes":
                        instance = (Calletix.LandscapeManager)reader.SetPrivateField("unlockedWallpaperSkinIndexes", reader.Read<System.Collections.Generic.List<System.Int32>>(), instance);
                        break;
                    case "unlockedBoxBaseIndexes":
                        instance = (Calletix.LandscapeManager)reader.SetPrivateField("unlockedBoxBaseIndexes", reader.Read<System.Collections.Generic.List<System.Int32>>(), instance);
                        break;
                    default:
                        // Unknown property names are skipped, so data from a LandscapeManager with
                        // other fields still loads.
                        reader.Skip();
                        break;
                }
            }

            }
    }

    public class ES3UserType_LandscapeManagerArray : ES3ArrayType
	{
		public static ES3Type Instance;

        /// <summary>
        /// The array serializer needs ES3UserType_LandscapeManager.Instance to be set before this
        /// constructor runs.
        /// </summary>
        public ES3UserType_LandscapeManagerArray() : base(typeof(Calletix.LandscapeManager[]), ES3UserType_LandscapeManager.Instance)
		{
			Instance = this;
		}
	}
}
