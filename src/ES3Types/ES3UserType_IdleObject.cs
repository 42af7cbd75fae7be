/*
 * Saves and restores a Calletix.IdleObject component through ES3, and registers a serializer for
 * IdleObject arrays built on it. WriteComponent emits each of the 43 saved members as a named
 * property. It uses a fixed built-in ES3 type for primitives and strings, and a looked-up one for
 * lists and enums. ReadComponent walks the property names the stored data actually holds and
 * assigns each back onto an existing component. Four links to other Unity objects are written as
 * references, not inline data. The array serializer takes this class's static Instance, so this
 * serializer has to be constructed first.
 */
using System.Collections.Generic;
using UnityEngine;
using Calletix;

namespace ES3Types
{
    /// <summary>
    /// Preserve keeps Unity's managed code stripping from removing this class. The property list
    /// names the members handled here, in the order WriteComponent writes them. A member added to
    /// IdleObject is neither saved nor loaded until both WriteComponent and ReadComponent handle
    /// it.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [ES3PropertiesAttribute("sideEffectConfigs", "incomeMultiplier", "bioNameKey", "customBioName", "colorTerms", "description", "level", "basicPrice", "basicIncome", "nextStageExp", "isSingleColor", "icons", "prefabs", "habitatType", "creatureType", "activeTime", "isSingingInsect", "isLightingInsect", "mateBoxScale", "fearType", "id", "growthStage", "nextStageIdleObject", "nextStagesList", "babyIdleObject", "adultIdleID", "colorType", "icon", "prefab", "price", "income", "minSize", "maxSize", "scientificNames", "wikiLinks", "archiveDescriptions", "recorders", "familyIDList", "exp", "size", "isActive", "canSell", "isMutated")]
    public class ES3UserType_IdleObject : ES3ComponentType
    {
        /// <summary>
        /// The constructor sets this to the serializer being built. The array serializer below and
        /// the linked-stage reads in ReadComponent both pass it along, and it stays null until the
        /// constructor has run.
        /// </summary>
        public static ES3Type Instance;

        /// <summary>
        /// Binds this serializer to Calletix.IdleObject and publishes it through Instance, so later
        /// reads and the array serializer can reach it.
        /// </summary>
        public ES3UserType_IdleObject() : base(typeof(Calletix.IdleObject)) { Instance = this; priority = 1; }

        /// <summary>
        /// Writes every member as a property keyed by its field name, and these key strings are the
        /// save format. If a key is renamed here without a matching case in ReadComponent, older
        /// saves fall into the default branch and lose that value.
        /// </summary>
        protected override void WriteComponent(object obj, ES3Writer writer)
        {
            var instance = (Calletix.IdleObject)obj;
            
            // Lists and enums have no fixed built-in serializer here, so one is looked up, or
            // created on first use, from their System.Type on each write.
            writer.WriteProperty("sideEffectConfigs", instance.sideEffectConfigs, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<Calletix.SideEffectConfig>), true));
            writer.WriteProperty("incomeMultiplier", instance.incomeMultiplier, ES3Type_float.Instance);
            writer.WriteProperty("bioNameKey", instance.bioNameKey, ES3Type_string.Instance);
            writer.WriteProperty("customBioName", instance.customBioName, ES3Type_string.Instance);
            writer.WriteProperty("colorTerms", instance.colorTerms, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.String>), true));
            writer.WriteProperty("description", instance.description, ES3Type_string.Instance);
            writer.WriteProperty("level", instance.level, ES3Type_int.Instance);
            // Prices and incomes are stored as double, while sizes, multipliers and experience are
            // stored as float. Keep the field type, the writer type here and the reader type in
            // ReadComponent in step when changing any of them.
            writer.WriteProperty("basicPrice", instance.basicPrice, ES3Type_double.Instance);
            writer.WriteProperty("basicIncome", instance.basicIncome, ES3Type_double.Instance);
            writer.WriteProperty("nextStageExp", instance.nextStageExp, ES3Type_float.Instance);
            writer.WriteProperty("isSingleColor", instance.isSingleColor, ES3Type_bool.Instance);
            writer.WriteProperty("icons", instance.icons, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<UnityEngine.Sprite>), true));
            writer.WriteProperty("prefabs", instance.prefabs, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<UnityEngine.GameObject>), true));
            // habitatType, creatureType and activeTime are written through a serializer looked up
            // for their own enum type, and read back through the shared enum serializer.
            writer.WriteProperty("habitatType", instance.habitatType, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(Calletix.HabitatType), true));
            writer.WriteProperty("creatureType", instance.creatureType, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(Calletix.CreatureType), true));
            writer.WriteProperty("activeTime", instance.activeTime, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(Calletix.ActiveTime), true));
            writer.WriteProperty("isSingingInsect", instance.isSingingInsect, ES3Type_bool.Instance);
            writer.WriteProperty("isLightingInsect", instance.isLightingInsect, ES3Type_bool.Instance);
            writer.WriteProperty("mateBoxScale", instance.mateBoxScale, ES3Type_float.Instance);
            // fearType is stored as a plain int, not through an enum serializer, unlike the
            // enum-typed members around it.
            writer.WriteProperty("fearType", instance.fearType, ES3Type_int.Instance);
            writer.WriteProperty("id", instance.id, ES3Type_int.Instance);
            writer.WriteProperty("growthStage", instance.growthStage, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(Calletix.GrowthStage), true));
            // Written by reference: the save holds an identifier for the linked IdleObject rather
            // than its fields. This means a chain of linked stages is not copied into each
            // object's data.
            writer.WritePropertyByRef("nextStageIdleObject", instance.nextStageIdleObject);
            writer.WriteProperty("nextStagesList", instance.nextStagesList, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<Calletix.NextStage>), true));
            // The baby form is linked by reference in the same way as the next stage. By contrast,
            // adultIdleID below is a plain int id and not a link.
            writer.WritePropertyByRef("babyIdleObject", instance.babyIdleObject);
            writer.WriteProperty("adultIdleID", instance.adultIdleID, ES3Type_int.Instance);
            writer.WriteProperty("colorType", instance.colorType, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(Calletix.ColorType), true));
            // The single icon and prefab are written by reference, while the icons and prefabs
            // lists above go through a list serializer.
            writer.WritePropertyByRef("icon", instance.icon);
            writer.WritePropertyByRef("prefab", instance.prefab);
            writer.WriteProperty("price", instance.price, ES3Type_double.Instance);
            writer.WriteProperty("income", instance.income, ES3Type_double.Instance);
            writer.WriteProperty("minSize", instance.minSize, ES3Type_float.Instance);
            writer.WriteProperty("maxSize", instance.maxSize, ES3Type_float.Instance);
            writer.WriteProperty("scientificNames", instance.scientificNames, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.String>), true));
            writer.WriteProperty("wikiLinks", instance.wikiLinks, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.String>), true));
            writer.WriteProperty("archiveDescriptions", instance.archiveDescriptions, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.String>), true));
            writer.WriteProperty("recorders", instance.recorders, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.String>), true));
            // The family ids are saved as a List<int> through the looked-up list serializer, like
            // the string lists above it.
            writer.WriteProperty("familyIDList", instance.familyIDList, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.Int32>), true));
            writer.WriteProperty("exp", instance.exp, ES3Type_float.Instance);
            writer.WriteProperty("size", instance.size, ES3Type_float.Instance);
            writer.WriteProperty("isActive", instance.isActive, ES3Type_bool.Instance);
            writer.WriteProperty("canSell", instance.canSell, ES3Type_bool.Instance);
            writer.WriteProperty("isMutated", instance.isMutated, ES3Type_bool.Instance);

        }

        /// <summary>
        /// Assigns only the properties found in the stored data, in the order they appear there.
        /// Any member missing from the save keeps the value the component already had. For example,
        /// data holding only id and level leaves price, income and every list untouched.
        /// </summary>
        protected override void ReadComponent<T>(ES3Reader reader, object obj)
        {
            var instance = (Calletix.IdleObject)obj;
            // Each branch consumes the current property's value, either by Read or by Skip, before
            // the loop moves on to the next stored name.
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
                    
                    case "sideEffectConfigs":
                        // No serializer is passed for generic lists, so the reader resolves one
                        // from the type argument.
                        instance.sideEffectConfigs = reader.Read<System.Collections.Generic.List<Calletix.SideEffectConfig>>();
                        break;
                    case "incomeMultiplier":
                        instance.incomeMultiplier = reader.Read<System.Single>(ES3Type_float.Instance);
                        break;
                    case "bioNameKey":
                        instance.bioNameKey = reader.Read<System.String>(ES3Type_string.Instance);
                        break;
                    case "customBioName":
                        instance.customBioName = reader.Read<System.String>(ES3Type_string.Instance);
                        break;
                    case "colorTerms":
                        instance.colorTerms = reader.Read<System.Collections.Generic.List<System.String>>();
                        break;
                    case "description":
                        instance.description = reader.Read<System.String>(ES3Type_string.Instance);
                        break;
                    case "level":
                        instance.level = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "basicPrice":
                        instance.basicPrice = reader.Read<System.Double>(ES3Type_double.Instance);
                        break;
                    case "basicIncome":
                        instance.basicIncome = reader.Read<System.Double>(ES3Type_double.Instance);
                        break;
                    case "nextStageExp":
                        instance.nextStageExp = reader.Read<System.Single>(ES3Type_float.Instance);
                        break;
                    case "isSingleColor":
                        instance.isSingleColor = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;
                    case "icons":
                        instance.icons = reader.Read<System.Collections.Generic.List<UnityEngine.Sprite>>();
                        break;
                    case "prefabs":
                        instance.prefabs = reader.Read<System.Collections.Generic.List<UnityEngine.GameObject>>();
                        break;
                    case "habitatType":
                        // Enums are read through the shared ES3Type_enum serializer, with the type
                        // argument giving the concrete enum.
                        instance.habitatType = reader.Read<Calletix.HabitatType>(ES3Type_enum.Instance);
                        break;
                    case "creatureType":
                        instance.creatureType = reader.Read<Calletix.CreatureType>(ES3Type_enum.Instance);
                        break;
                    case "activeTime":
                        instance.activeTime = reader.Read<Calletix.ActiveTime>(ES3Type_enum.Instance);
                        break;
                    case "isSingingInsect":
                        instance.isSingingInsect = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;
                    case "isLightingInsect":
                        instance.isLightingInsect = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;
                    case "mateBoxScale":
                        instance.mateBoxScale = reader.Read<System.Single>(ES3Type_float.Instance);
                        break;
                    case "fearType":
                        // fearType is read back as an int, matching how it was written.
                        instance.fearType = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "id":
                        instance.id = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "growthStage":
                        instance.growthStage = reader.Read<Calletix.GrowthStage>(ES3Type_enum.Instance);
                        break;
                    case "nextStageIdleObject":
						// The linked stage is read through this same serializer via the static
						// Instance, so Instance has to be set before loading reaches this
						// property.
						instance.nextStageIdleObject = reader.Read<Calletix.IdleObject>(ES3UserType_IdleObject.Instance);
						break;
                    case "nextStagesList":
                        instance.nextStagesList = reader.Read<System.Collections.Generic.List<Calletix.NextStage>>();
                        break;
                    case "babyIdleObject":
						// Same path as nextStageIdleObject, for the baby form.
						instance.babyIdleObject = reader.Read<Calletix.IdleObject>(ES3UserType_IdleObject.Instance);
						break;
                    case "adultIdleID":
                        instance.adultIdleID = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "colorType":
                        instance.colorType = reader.Read<Calletix.ColorType>(ES3Type_enum.Instance);
                        break;
                    case "icon":
                        // The single icon and prefab are read with the built-in Sprite and
                        // GameObject serializers.
                        instance.icon = reader.Read<UnityEngine.Sprite>(ES3Type_Sprite.Instance);
                        break;
                    case "prefab":
                        instance.prefab = reader.Read<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
                        break;
                    case "price":
                        instance.price = reader.Read<System.Double>(ES3Type_double.Instance);
                        break;
                    case "income":
                        instance.income = reader.Read<System.Double>(ES3Type_double.Instance);
                        break;
                    case "minSize":
                        instance.minSize = reader.Read<System.Single>(ES3Type_float.Instance);
                        break;
                    case "maxSize":
                        instance.maxSize = reader.Read<System.Single>(ES3Type_float.Instance);
                        break;
                    case "scientificNames":
                        instance.scientificNames = reader.Read<System.Collections.Generic.List<System.String>>();
                        break;
                    case "wikiLinks":
                        instance.wikiLinks = reader.Read<System.Collections.Generic.List<System.String>>();
                        break;
                    case "archiveDescriptions":
                        instance.archiveDescriptions = reader.Read<System.Collections.Generic.List<System.String>>();
                        break;
                    case "recorders":
                        instance.recorders = reader.Read<System.Collections.Generic.List<System.String>>();
                        break;
                    case "familyIDList":
                        // The family id list replaces the field's current list with the one the
                        // reader returns.
                        instance.familyIDList = reader.Read<System.Collections.Generic.List<System.Int32>>();
                        break;
                    case "exp":
                        instance.exp = reader.Read<System.Single>(ES3Type_float.Instance);
                        break;
                    case "size":
                        instance.size = reader.Read<System.Single>(ES3Type_float.Instance);
                        break;
                    case "isActive":
                        instance.isActive = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;
                    case "canSell":
                        instance.canSell = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;
                    case "isMutated":
                        instance.isMutated = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;
                    // Names with no case, such as members dropped from IdleObject, are skipped so
                    // that older saves still load.
                    default:
                        reader.Skip();
                        break;
                }
            }

            }
    }

    /// <summary>
    /// Serializer for IdleObject[] that hands each element to the element serializer it receives at
    /// construction.
    /// </summary>
    public class ES3UserType_IdleObjectArray : ES3ArrayType
	{
		public static ES3Type Instance;

        /// <summary>
        /// ES3UserType_IdleObject.Instance is read at the moment this constructor runs. If the
        /// element serializer has not been built yet, this array type receives null.
        /// </summary>
        public ES3UserType_IdleObjectArray() : base(typeof(Calletix.IdleObject[]), ES3UserType_IdleObject.Instance)
		{
			Instance = this;
		}
	}
}
