/*
 * When the scene starts, picks one texture at random from the list and sets it as the main texture
 * of the billboard material.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HouseAdBillboardManager : MonoBehaviour {

    [SerializeField] Material billboardMaterial;
    [SerializeField] List <Texture> billboardImages = new List<Texture> ();

    // Use this for initialization
    void Start () {
        //pick a random index from billboardImages
        int randomIndex = Random.Range (0, billboardImages.Count);
        // The integer Random.Range leaves out its maximum, so 3 images give an index of 0, 1 or 2.
        Texture billBoardImage = billboardImages[randomIndex];

        billboardMaterial.SetTexture ("_MainTex", billBoardImage);
    }
}
