/*
 * Saves and restores Unity's SortingGroup component: its sorting layer by name and by ID, its
 * sorting order, its sortAtRoot flag and its enabled state, each as a named property. Loading sets
 * these on an existing SortingGroup in the order they appear in the stored data.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace ES3Types
{
    [UnityEngine.Scripting.Preserve]
    [ES3PropertiesAttribute("sortingLayerName", "sortingLayerID", "sortingOrder", "sortAtRoot", "enabled", "name")]
    public class ES3UserType_SortingGroup : ES3ComponentType
    {
        public static ES3Type Instance;

        /// <summary>
        /// Registers this serializer for UnityEngine.Rendering.SortingGroup and publishes it
        /// through Instance for the array serializer.
        /// </summary>
        public ES3UserType_SortingGroup() : base(typeof(UnityEngine.Rendering.SortingGroup)) { Instance = this; priority = 1; }

        protected override void WriteComponent(object obj, ES3Writer writer)
        {
            var instance = (UnityEngine.Rendering.SortingGroup)obj;
            
            // Name and ID both identify the same sorting layer, and both are saved. On load,
            // whichever is read later decides the layer, and with this write order that is the ID.
            writer.WriteProperty("sortingLayerName", instance.sortingLayerName, ES3Type_string.Instance);
            writer.WriteProperty("sortingLayerID", instance.sortingLayerID, ES3Type_int.Instance);
            writer.WriteProperty("sortingOrder", instance.sortingOrder, ES3Type_int.Instance);
            writer.WriteProperty("sortAtRoot", instance.sortAtRoot, ES3Type_bool.Instance);
            // enabled is the component's Behaviour flag, so loading it switches the group on or
            // off.
            writer.WriteProperty("enabled", instance.enabled, ES3Type_bool.Instance);

        }

        /// <summary>
        /// Properties missing from the data keep the component's current settings.
        /// </summary>
        protected override void ReadComponent<T>(ES3Reader reader, object obj)
        {
            var instance = (UnityEngine.Rendering.SortingGroup)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
                    
                    case "sortingLayerName":
                        instance.sortingLayerName = reader.Read<System.String>(ES3Type_string.Instance);
                        break;
                    case "sortingLayerID":
                        // When the data follows WriteComponent's order, this is applied after
                        // sortingLayerName and sets the final layer.
                        instance.sortingLayerID = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "sortingOrder":
                        instance.sortingOrder = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "sortAtRoot":
                        instance.sortAtRoot = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;
                    case "enabled":
                        instance.enabled = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;
                    default:
                        // Names with no case here are skipped rather than failing the load.
                        reader.Skip();
                        break;
                }
            }

            }
    }

    public class ES3UserType_SortingGroupArray : ES3ArrayType
	{
		public static ES3Type Instance;

        /// <summary>
        /// Built from ES3UserType_SortingGroup.Instance, which has to be set before this
        /// constructor runs.
        /// </summary>
        public ES3UserType_SortingGroupArray() : base(typeof(UnityEngine.Rendering.SortingGroup[]), ES3UserType_SortingGroup.Instance)
		{
			Instance = this;
		}
	}
}
