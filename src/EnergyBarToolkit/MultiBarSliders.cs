using System;
using UnityEngine;

namespace EnergyBarToolkit
{
    /// <summary>
    /// Draws a bunch of test sliders. This component is used just for debugging and may be deleted at any moment.
    /// </summary>
    [ExecuteInEditMode]
    public class MultiBarSliders : MonoBehaviour
    {
        [Serializable]
        public class Bar
        {
            public EnergyBar bar;
            public string label = "Edit Me!";
        }

        public Bar[] bars;
        public Rect area = new Rect(10, 10, 140, 400);

        void Start()
        {
        }

        void Update()
        {
        }

        void OnGUI()
        {
            // bars stays null until it is set in the inspector.
            if (bars == null)
                return;

            GUILayout.BeginArea(area);

            foreach (Bar bar in bars)
            {
                GUILayout.Label(bar.label);

                var value = 0.0f;

                if (bar.bar != null)
                    value = bar.bar.ValueF;

                // A missing bar shows at 0. The slider is limited to the range 0 to 1.
                value = GUILayout.HorizontalSlider(value, 0, 1);

                // With ExecuteInEditMode the sliders also draw in the editor, but values are
                // written back only in play mode.
                if (Application.isPlaying && bar.bar != null) 
                    bar.bar.ValueF = value;
            }

            GUILayout.EndArea();
        }
    }
}
