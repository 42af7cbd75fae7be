/*
 * Saves and restores a Calletix.MateBox. Three private IdleObject fields, firstIdle, secondIdle
 * and eggIdle, are written as references through reflection. Seven public fields for name, unlock
 * state, style, level, two speed multipliers and a message flag are written directly. Loading
 * reads whichever of these the stored data holds and sets the private fields back by name. The
 * array serializer depends on this class's Instance being set first.
 */
using UnityEngine;
using Calletix;

namespace ES3Types
{
    [UnityEngine.Scripting.Preserve]
    [ES3PropertiesAttribute("firstIdle", "secondIdle", "eggIdle", "mateBoxName", "isUnlocked", "style", "level", "mateSpeedMul", "eggSpeedMul", "hasNewMessage")]
    public class ES3UserType_MateBox : ES3ComponentType
    {
        public static ES3Type Instance;

        public ES3UserType_MateBox() : base(typeof(Calletix.MateBox)) { Instance = this; priority = 1; }

        protected override void WriteComponent(object obj, ES3Writer writer)
        {
            var instance = (Calletix.MateBox)obj;
            
            // These private fields are found by reflection using the given names, and each is
            // stored as a reference to the IdleObject rather than its data. Renaming a field
            // requires changing its string here and in ReadComponent.
            writer.WritePrivateFieldByRef("firstIdle", instance);
            writer.WritePrivateFieldByRef("secondIdle", instance);
            writer.WritePrivateFieldByRef("eggIdle", instance);
            // The remaining members are public fields and are written with fixed built-in
            // serializers.
            writer.WriteProperty("mateBoxName", instance.mateBoxName, ES3Type_string.Instance);
            writer.WriteProperty("isUnlocked", instance.isUnlocked, ES3Type_bool.Instance);
            writer.WriteProperty("style", instance.style, ES3Type_int.Instance);
            writer.WriteProperty("level", instance.level, ES3Type_int.Instance);
            writer.WriteProperty("mateSpeedMul", instance.mateSpeedMul, ES3Type_float.Instance);
            writer.WriteProperty("eggSpeedMul", instance.eggSpeedMul, ES3Type_float.Instance);
            writer.WriteProperty("hasNewMessage", instance.hasNewMessage, ES3Type_bool.Instance);

        }

        /// <summary>
        /// Properties not in the stored data keep their current values, so a save without eggIdle
        /// leaves the existing egg link untouched.
        /// </summary>
        protected override void ReadComponent<T>(ES3Reader reader, object obj)
        {
            var instance = (Calletix.MateBox)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
                    
                    case "firstIdle":
                        // The IdleObject is read with no explicit serializer and then assigned to
                        // the private field. SetPrivateField returns the target as object, which
                        // is cast back and kept for later cases.
                        instance = (Calletix.MateBox)reader.SetPrivateField("firstIdle", reader.Read<Calletix.IdleObject>(), instance);
                        break;
                    case "secondIdle":
                        instance = (Calletix.MateBox)reader.SetPrivateField("secondIdle", reader.Read<Calletix.IdleObject>(), instance);
                        break;
                    case "eggIdle":
                        instance = (Calletix.MateBox)reader.SetPrivateField("eggIdle", reader.Read<Calletix.IdleObject>(), instance);
                        break;
                    case "mateBoxName":
                        // Public fields are assigned directly, with no reflection.
                        instance.mateBoxName = reader.Read<System.String>(ES3Type_string.Instance);
                        break;
                    case "isUnlocked":
                        instance.isUnlocked = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;
                    case "style":
                        instance.style = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "level":
                        instance.level = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "mateSpeedMul":
                        // Both speed multipliers are floats, matching the ES3Type_float used when
                        // they were written.
                        instance.mateSpeedMul = reader.Read<System.Single>(ES3Type_float.Instance);
                        break;
                    case "eggSpeedMul":
                        instance.eggSpeedMul = reader.Read<System.Single>(ES3Type_float.Instance);
                        break;
                    case "hasNewMessage":
                        instance.hasNewMessage = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;
                    default:
                        // Stored names with no case are skipped, so saves from a MateBox with
                        // other fields still load.
                        reader.Skip();
                        break;
                }
            }

            }
    }

    public class ES3UserType_MateBoxArray : ES3ArrayType
	{
		public static ES3Type Instance;

        /// <summary>
        /// Built from ES3UserType_MateBox.Instance, which has to exist before this constructor
        /// runs.
        /// </summary>
        public ES3UserType_MateBoxArray() : base(typeof(Calletix.MateBox[]), ES3UserType_MateBox.Instance)
		{
			Instance = this;
		}
	}
}
