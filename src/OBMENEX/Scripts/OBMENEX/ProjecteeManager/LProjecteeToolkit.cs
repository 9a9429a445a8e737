/*
 * Gives callers one lazily created projection manager, plus two helpers that cut a vertically
 * stacked six-face image into six new separate textures. The helpers read pixel blocks with
 * GetPixels and copy each block into its own Texture2D.
 */
using UnityEngine;

namespace OBMENEX
{
    public class LProjectee_Toolkit
    {
        static ILProjectee projectManager;
        public LProjectee_Toolkit()
        {
        }

        /// <summary>
        /// Built on the first read and reused afterwards, so every caller of the toolkit drives the
        /// same manager.
        /// </summary>
        public static ILProjectee ProjectManager
        {
            get {
                if(projectManager==null)
                {
                    projectManager = new LProjecteeManager();
                }
                return projectManager;
            }
        }
        /// <summary>
        /// Cuts the source into six horizontal bands, from the bottom of the image upward, since
        /// GetPixels counts y from the bottom. The rightmost 5 pixel columns are dropped. Example:
        /// a 1024x601 texture gives 1019x100 bands at y offsets 0, 100, 200, 300, 400 and 500,
        /// because 601/6 is about 100.17 and each offset is floored. The source must be readable
        /// for GetPixels to succeed.
        /// </summary>
        public static Texture2D[] Box_Split(Texture2D tex)
        {
            Texture2D[] boxTexs = new Texture2D[6];
            float PerHeightTemp = tex.height / 6f;
            int width = tex.width - 5;
            int height = Mathf.FloorToInt(PerHeightTemp);
            for (int i = 0; i < 6; i++)
            {
                int xoff = 0;
                int yoff = Mathf.FloorToInt(i * PerHeightTemp);
                Color[] colors = tex.GetPixels(xoff, yoff, width, height);
                Texture2D tempTex = new Texture2D(width, height);
                // Clamp stops edge pixels of one face from wrapping around to the opposite edge
                // when the face is sampled.
                tempTex.wrapMode = TextureWrapMode.Clamp;
                tempTex.SetPixels(colors);
                tempTex.Apply();
                boxTexs[i] = tempTex;
            }
            return boxTexs;
        }

        /// <summary>
        /// Makes the same cut as Box_Split, except that the second band starts 5 pixels above
        /// floor(height/6) and the wrap mode is left at the default. Example: a 600-pixel-high
        /// source gives offsets 0, 105, 200, 300, 400 and 500, each band 100 pixels high.
        /// </summary>
        public static Texture2D[] Box_Split2(Texture2D tex)
        {
            Texture2D[] boxTexs = new Texture2D[6];
            float PerHeightTemp = tex.height / 6f;
            int width = tex.width - 5;
            int height = Mathf.FloorToInt(PerHeightTemp);
            {
                int xoff = 0;
                int yoff = 0;
                Color[] colors = tex.GetPixels(xoff, yoff, width, height);
                Texture2D tempTex = new Texture2D(width, height);
                tempTex.SetPixels(colors);
                tempTex.Apply();
                boxTexs[0] = tempTex;

                yoff = Mathf.FloorToInt(PerHeightTemp) + 5;
                colors = tex.GetPixels(xoff, yoff, width, height);
                tempTex = new Texture2D(width, height);
                tempTex.SetPixels(colors);
                tempTex.Apply();
                boxTexs[1] = tempTex;

                yoff = Mathf.FloorToInt(PerHeightTemp * 2);
                colors = tex.GetPixels(xoff, yoff, width, height);
                tempTex = new Texture2D(width, height);
                tempTex.SetPixels(colors);
                tempTex.Apply();
                boxTexs[2] = tempTex;

                yoff = Mathf.FloorToInt(PerHeightTemp * 3);
                colors = tex.GetPixels(xoff, yoff, width, height);
                tempTex = new Texture2D(width, height);
                tempTex.SetPixels(colors);
                tempTex.Apply();
                boxTexs[3] = tempTex;

                yoff = Mathf.FloorToInt(PerHeightTemp * 4);
                colors = tex.GetPixels(xoff, yoff, width, height);
                tempTex = new Texture2D(width, height);
                tempTex.SetPixels(colors);
                tempTex.Apply();
                boxTexs[4] = tempTex;

                yoff = Mathf.FloorToInt(PerHeightTemp * 5);
                colors = tex.GetPixels(xoff, yoff, width, height);
                tempTex = new Texture2D(width, height);
                tempTex.SetPixels(colors);
                tempTex.Apply();
                boxTexs[5] = tempTex;
            }
            return boxTexs;
        }
    }
}
