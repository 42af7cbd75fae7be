/*
 * Saves and restores a Calletix.LandscapeStoreData component's id, number and purchasedCount
 * integers and its float exp as named properties, and registers an array serializer built on this
 * one.
 */
using UnityEngine;
using Calletix;

namespace ES3Types
{
    [UnityEngine.Scripting.Preserve]
    [ES3PropertiesAttribute("id", "number", "purchasedCount", "exp")]
    public class ES3UserType_LandscapeStoreData : ES3ComponentType
    {
        public static ES3Type Instance;

        /// <summary>
        /// Publishes itself through Instance, which the array serializer below reads when it is
        /// built.
        /// </summary>
        public ES3UserType_LandscapeStoreData() : base(typeof(Calletix.LandscapeStoreData)) { Instance = this; priority = 1; }

        /// <summary>
        /// All four fields are public and written directly. The key strings have to match the cases
        /// in ReadComponent, or those values are skipped on load.
        /// </summary>
        protected override void WriteComponent(object obj, ES3Writer writer)
        {
            var instance = (Calletix.LandscapeStoreData)obj;
            
            writer.WriteProperty("id", instance.id, ES3Type_int.Instance);
            writer.WriteProperty("number", instance.number, ES3Type_int.Instance);
            writer.WriteProperty("purchasedCount", instance.purchasedCount, ES3Type_int.Instance);
            writer.WriteProperty("exp", instance.exp, ES3Type_float.Instance);

        }

        /// <summary>
        /// Fields absent from the stored data keep their current values. For example, data holding
        /// only id and exp leaves number and purchasedCount as they were.
        /// </summary>
        protected override void ReadComponent<T>(ES3Reader reader, object obj)
        {
            var instance = (Calletix.LandscapeStoreData)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
                    
                    case "id":
                        instance.id = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "number":
                        instance.number = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "purchasedCount":
                        instance.purchasedCount = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "exp":
                        instance.exp = reader.Read<System.Single>(ES3Type_float.Instance);
                        break;
                    default:
                        // Any other stored name is skipped rather than failing the load.
                        reader.Skip();
                        break;
                }
            }

            }
    }

    public class ES3UserType_LandscapeStoreDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

        /// <summary>
        /// Built from ES3UserType_LandscapeStoreData.Instance, which has to be set before this
        /// constructor runs.
        /// </summary>
        public ES3UserType_LandscapeStoreDataArray() : base(typeof(Calletix.LandscapeStoreData[]), ES3UserType_LandscapeStoreData.Instance)
		{
			Instance = this;
		}
	}
}
