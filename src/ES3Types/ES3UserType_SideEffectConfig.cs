/*
 * Saves and restores Calletix.SideEffectConfig, a plain object rather than a component, which
 * IdleObject keeps in its sideEffectConfigs list. Writing emits its type enum, target id, minimum
 * target count, effect value and activation flag. Reading has two entry points: one fills an
 * existing object, and the other constructs a new SideEffectConfig and passes it to the first.
 */
using UnityEngine;
using Calletix;

namespace ES3Types
{
    [UnityEngine.Scripting.Preserve]
    [ES3PropertiesAttribute("sideEffectType", "targetID", "minTargetCount", "effectValue", "isActivated")]
    public class ES3UserType_SideEffectConfig : ES3ObjectType
    {
        public static ES3Type Instance;

        /// <summary>
        /// Binds the serializer to Calletix.SideEffectConfig and publishes it through Instance for
        /// the array serializer.
        /// </summary>
        public ES3UserType_SideEffectConfig() : base(typeof(Calletix.SideEffectConfig)) { Instance = this; priority = 1; }

        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (Calletix.SideEffectConfig)obj;
            
            // The enum is written through a serializer looked up for SideEffectType. On read, its
            // serializer is resolved from the type argument alone.
            writer.WriteProperty("sideEffectType", instance.sideEffectType, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(Calletix.SideEffectType), true));
            writer.WriteProperty("targetID", instance.targetID, ES3Type_int.Instance);
            writer.WriteProperty("minTargetCount", instance.minTargetCount, ES3Type_int.Instance);
            writer.WriteProperty("effectValue", instance.effectValue, ES3Type_float.Instance);
            writer.WriteProperty("isActivated", instance.isActivated, ES3Type_bool.Instance);

        }

        /// <summary>
        /// Fills an existing object. Properties missing from the data leave its fields unchanged.
        /// </summary>
        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (Calletix.SideEffectConfig)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
                    
                    case "sideEffectType":
                        instance.sideEffectType = reader.Read<Calletix.SideEffectType>();
                        break;
                    case "targetID":
                        instance.targetID = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "minTargetCount":
                        instance.minTargetCount = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "effectValue":
                        instance.effectValue = reader.Read<System.Single>(ES3Type_float.Instance);
                        break;
                    case "isActivated":
                        instance.isActivated = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;
                    default:
                        // Unrecognised names are skipped, so configs saved with extra fields still
                        // load.
                        reader.Skip();
                        break;
                }
            }

            }

		/// <summary>
		/// Used when there is no object to fill. It needs SideEffectConfig to have a parameterless
		/// constructor, and any field missing from the data keeps the value that constructor gives
		/// it.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new Calletix.SideEffectConfig();
            ReadObject<T>(reader, instance);
            return instance;
        }
	}

    public class ES3UserType_SideEffectConfigArray : ES3ArrayType
	{
		public static ES3Type Instance;

        /// <summary>
        /// Built from ES3UserType_SideEffectConfig.Instance, which has to be set before this
        /// constructor runs.
        /// </summary>
        public ES3UserType_SideEffectConfigArray() : base(typeof(Calletix.SideEffectConfig[]), ES3UserType_SideEffectConfig.Instance)
		{
			Instance = this;
		}
	}
}
