// Stand-in for Damage Numbers Pro (DamageNumbersPro.DamageNumber): a floating number that rises, shows `number` as text and removes itself after its lifetime.
using System.Globalization;
using UnityEngine;

namespace DamageNumbersPro
{
    public abstract class DamageNumber : MonoBehaviour
    {
        public float number;
        [SerializeField] private float lifetime = 2f;
        [SerializeField] private float riseSpeed = 1f;
        private float age;

        /// <summary>The text shown for the number.</summary>
        public string Text => number.ToString("0.##", CultureInfo.InvariantCulture);

        protected virtual void Show(string text) { }

        private void Update()
        {
            Show(Text);
            age += Time.deltaTime;
            transform.position += Vector3.up * (riseSpeed * Time.deltaTime);
            if (age >= lifetime) Destroy(gameObject);
        }
    }
}
