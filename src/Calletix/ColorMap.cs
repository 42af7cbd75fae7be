/*
 * Stores six editable lists of ColorType values as a ScriptableObject asset that is created from
 * the editor menu, with no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    [CreateAssetMenu(fileName = "ColorMap", menuName = "ScriptableObjects/ColorMap")]
    public class ColorMap : ScriptableObject
    {
        public List<ColorType> A;
        public List<ColorType> B;
        public List<ColorType> C;
        public List<ColorType> D;
        public List<ColorType> E;
        public List<ColorType> F;
    }
}
