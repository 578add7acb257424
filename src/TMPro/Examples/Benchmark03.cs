/*
 * A benchmark that creates NumberOfNPC yellow "@" labels at the origin in Start. It uses
 * TextMeshPro when SpawnType is 0 and legacy TextMesh otherwise, so the two renderers can be
 * compared.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;
        public Font TheFont;
        public int NumberOfNPC = 12;

        void Awake()
        {

        }


        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    // TMP - Spawn TextMeshPro Object
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    // Add Text Component
                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // TheFont must be assigned for the TextMesh branch, because its material and
                    // font are read here; the renderer gets the font's material so that the glyphs
                    // draw.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    // Color32 channels run from 0 to 255, so this is opaque yellow, the same as
                    // the TextMeshPro branch.
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
