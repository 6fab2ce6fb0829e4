/*
 * Gives the van's body, four doors, fuel hatch and four rims each a PaintSystem, and keeps their
 * paint across sessions. OnLoad loads an asset bundle and parents a clone of each part's prefab
 * under the matching original part. It then points a PaintSystem on that clone at the original
 * part's MeshRenderer, with its own copies of the regular and matte materials. Each painter is
 * appended to paints in a fixed order, and that position is its index into the saved PaintType and
 * Color arrays, which OnLoad reads and OnSave writes. OnLoad also hands the same list to an
 * ActivateHayosikoPaint on the spray can, and OnNewGame overwrites the save with defaults.
 */
using HutongGames.PlayMaker;
using MSCLoader;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PaintableHayosiko
{
    public class PaintableHayosiko : Mod
    {
        public override string ID => "PaintableHayosiko"; 
        public override string Name => "Paintable Hayosiko"; 
        public override string Author => "Jalvavan"; 
        public override string Version => "1.0"; 
        public override bool UseAssetsFolder => true;

        /// <summary>
        /// List position is the save index: 0 body, 1 side door, 2 rear door, 3 left door, 4 right
        /// door, 5 fuel hatch, 6 to 9 the rims.
        /// </summary>
        private List<PaintSystem> paints = new List<PaintSystem>();

        public override void OnNewGame()
        {
            ModConsole.Print("PAINTABLE HAYOSIKO: NEW GAME STARTED, RESETTING MOD.");
            // A fresh SaveData has PaintType all zero, so the next OnLoad restores no paint.
            SaveUtility.WriteFile(new SaveData());
        }

        public override void OnLoad()
        {
            // Every prefab and material used below comes from this one bundle.
            AssetBundle paintBundle = LoadAssets.LoadBundle(this, "hayosikopaint");
            // A missing or unreadable file gives a default SaveData, whose zeros skip every
            // restore call below.
            SaveData savedata = SaveUtility.ReadFile<SaveData>();

            Material mat = paintBundle.LoadAsset<Material>("BodyRegularPaint.mat");
            Material mat2 = paintBundle.LoadAsset<Material>("BodyMattePaint.mat");
            Material detailMat = paintBundle.LoadAsset<Material>("BodyDetail.mat");

            // The van is found by its exact scene object name; each part below is located under it
            // by child path.
            GameObject hayosiko = GameObject.Find("HAYOSIKO(1500kg, 250)");

            #region BODY
            GameObject prefab = paintBundle.LoadAsset<GameObject>("Body.prefab");
            GameObject body = GameObject.Instantiate(prefab);
            Object.Destroy(prefab);

            Transform originalBody = hayosiko.transform.Find("body");
            // Parenting under the original part and zeroing local position, rotation and scale
            // makes the clone sit exactly on that part and move with it.
            body.transform.SetParent(originalBody);
            body.transform.localPosition = Vector3.zero;
            body.transform.localEulerAngles = Vector3.zero;
            body.transform.localScale = Vector3.one;
            body.name = "Van Body(Clone)";
            body.layer = 19;
            // The PaintSystem lives on the clone, so a spray that reports the clone as its painted
            // part reaches it, while the renderer it repaints is the original body's.
            PaintSystem painter = body.AddComponent<PaintSystem>();
            // Each part gets its own material copies because Paint sets color on the material
            // instance, so shared instances would recolour other parts too.
            Material paintMat = Object.Instantiate(mat);
            Material paintMat2 = Object.Instantiate(mat2);
            // Five entries indexed by paint type: index 3 is the matte copy, and every other index
            // is the same regular copy.
            painter.materialList = new List<Material> { paintMat, paintMat, paintMat, paintMat2, paintMat };
            painter.paintRenderers = new List<Renderer> { originalBody.GetComponent<MeshRenderer>() };
            // Only material slot 0 of the original renderer is replaced.
            painter.rendererIndexes = new Dictionary<Renderer, int[]> { { painter.paintRenderers[0], new int[] { 0 } } };
            //Compatible with the Plus Package mod
            painter.dualMat = true;
            painter.detailMat = detailMat;
            paints.Add(painter);
            // Type 0 means nothing was saved for this part, so it keeps its current look. Color is
            // indexed only when the type is nonzero, which lets a default SaveData with a null
            // Color array pass.
            if (savedata.PaintType[0] != 0)
                painter.Paint(savedata.PaintType[0], savedata.Color[0]);
            #endregion

            #region SIDE DOOR
            prefab = paintBundle.LoadAsset<GameObject>("Side Door.prefab");
            GameObject door = GameObject.Instantiate(prefab);
            Object.Destroy(prefab);

            Transform originalDoor = hayosiko.transform.Find("SideDoor/door");
            door.transform.SetParent(originalDoor);
            door.transform.localPosition = Vector3.zero;
            door.transform.localEulerAngles = Vector3.zero;
            door.transform.localScale = Vector3.one;
            door.name = "Side Door(Clone)";
            door.layer = 19;
            // The clone's collider is given the original door's mesh so its shape matches the
            // door.
            door.GetComponent<MeshCollider>().sharedMesh = originalDoor.GetComponent<MeshFilter>().mesh;
            painter = door.AddComponent<PaintSystem>();
            paintMat = Object.Instantiate(mat);
            paintMat2 = Object.Instantiate(mat2);
            painter.materialList = new List<Material> { paintMat, paintMat, paintMat, paintMat2, paintMat };
            painter.paintRenderers = new List<Renderer> { originalDoor.GetComponent<MeshRenderer>() };
            painter.rendererIndexes = new Dictionary<Renderer, int[]> { { painter.paintRenderers[0], new int[] { 0 } } };
            //Compatible with the Plus Package mod
            painter.dualMat = true;
            painter.detailMat = detailMat;
            paints.Add(painter);
            // Side door is the second painter added, so it uses save index 1.
            if (savedata.PaintType[1] != 0)
                painter.Paint(savedata.PaintType[1], savedata.Color[1]);
            #endregion

            #region REAR DOOR
            prefab = paintBundle.LoadAsset<GameObject>("Rear Door.prefab");
            door = GameObject.Instantiate(prefab);
            Object.Destroy(prefab);

            originalDoor = hayosiko.transform.Find("RearDoor/doorear/door");
            door.transform.SetParent(originalDoor);
            door.transform.localPosition = Vector3.zero;
            door.transform.localEulerAngles = Vector3.zero;
            door.transform.localScale = Vector3.one;
            door.name = "Rear Door(Clone)";
            door.layer = 19;
            door.GetComponent<MeshCollider>().sharedMesh = originalDoor.GetComponent<MeshFilter>().mesh;
            painter = door.AddComponent<PaintSystem>();
            paintMat = Object.Instantiate(mat);
            paintMat2 = Object.Instantiate(mat2);
            painter.materialList = new List<Material> { paintMat, paintMat, paintMat, paintMat2, paintMat };
            painter.paintRenderers = new List<Renderer> { originalDoor.GetComponent<MeshRenderer>() };
            painter.rendererIndexes = new Dictionary<Renderer, int[]> { { painter.paintRenderers[0], new int[] { 0 } } };
            //Compatible with the Plus Package mod
            painter.dualMat = true;
            painter.detailMat = detailMat;
            paints.Add(painter);
            // Rear door is the third painter added, so it uses save index 2.
            if (savedata.PaintType[2] != 0)
                painter.Paint(savedata.PaintType[2], savedata.Color[2]);
            #endregion

            #region LEFT DOOR
            prefab = paintBundle.LoadAsset<GameObject>("Left Door.prefab");
            door = GameObject.Instantiate(prefab);
            Object.Destroy(prefab);

            originalDoor = hayosiko.transform.Find("DriverDoors/doorl/door");
            door.transform.SetParent(originalDoor);
            door.transform.localPosition = Vector3.zero;
            door.transform.localEulerAngles = Vector3.zero;
            door.transform.localScale = Vector3.one;
            door.name = "Left Door(Clone)";
            door.layer = 19;
            door.GetComponent<MeshCollider>().sharedMesh = originalDoor.GetComponent<MeshFilter>().mesh;
            painter = door.AddComponent<PaintSystem>();
            paintMat = Object.Instantiate(mat);
            paintMat2 = Object.Instantiate(mat2);
            painter.materialList = new List<Material> { paintMat, paintMat, paintMat, paintMat2, paintMat };
            painter.paintRenderers = new List<Renderer> { originalDoor.GetComponent<MeshRenderer>() };
            painter.rendererIndexes = new Dictionary<Renderer, int[]> { { painter.paintRenderers[0], new int[] { 0 } } };
            //Compatible with the Plus Package mod
            painter.dualMat = true;
            painter.detailMat = detailMat;
            paints.Add(painter);
            // Left door uses save index 3.
            if (savedata.PaintType[3] != 0)
                painter.Paint(savedata.PaintType[3], savedata.Color[3]);
            #endregion

            #region RIGHT DOOR
            prefab = paintBundle.LoadAsset<GameObject>("Right Door.prefab");
            door = GameObject.Instantiate(prefab);
            Object.Destroy(prefab);

            originalDoor = hayosiko.transform.Find("DriverDoors/doorr/door");
            door.transform.SetParent(originalDoor);
            door.transform.localPosition = Vector3.zero;
            door.transform.localEulerAngles = Vector3.zero;
            door.transform.localScale = Vector3.one;
            door.name = "Right Door(Clone)";
            door.layer = 19;
            door.GetComponent<MeshCollider>().sharedMesh = originalDoor.GetComponent<MeshFilter>().mesh;
            painter = door.AddComponent<PaintSystem>();
            paintMat = Object.Instantiate(mat);
            paintMat2 = Object.Instantiate(mat2);
            painter.materialList = new List<Material> { paintMat, paintMat, paintMat, paintMat2, paintMat };
            painter.paintRenderers = new List<Renderer> { originalDoor.GetComponent<MeshRenderer>() };
            painter.rendererIndexes = new Dictionary<Renderer, int[]> { { painter.paintRenderers[0], new int[] { 0 } } };
            //Compatible with the Plus Package mod
            painter.dualMat = true;
            painter.detailMat = detailMat;
            paints.Add(painter);
            // Right door uses save index 4.
            if (savedata.PaintType[4] != 0)
                painter.Paint(savedata.PaintType[4], savedata.Color[4]);
            #endregion

            #region FUEL HATCH
            prefab = paintBundle.LoadAsset<GameObject>("Fuel Door.prefab");
            GameObject hatch = GameObject.Instantiate(prefab);
            Object.Destroy(prefab);

            originalBody = hayosiko.transform.Find("LOD/FuelFiller/Pivot/body_fuel_hatch");
            hatch.transform.SetParent(originalBody);
            hatch.transform.localPosition = Vector3.zero;
            hatch.transform.localEulerAngles = Vector3.zero;
            hatch.transform.localScale = Vector3.one;
            hatch.name = "Fuel Tank Hatch(Clone)";
            hatch.layer = 19;
            hatch.GetComponent<MeshCollider>().sharedMesh = originalBody.GetComponent<MeshFilter>().mesh;
            painter = hatch.AddComponent<PaintSystem>();
            paintMat = Object.Instantiate(mat);
            paintMat2 = Object.Instantiate(mat2);
            painter.materialList = new List<Material> { paintMat, paintMat, paintMat, paintMat2, paintMat };
            painter.paintRenderers = new List<Renderer> { originalBody.GetComponent<MeshRenderer>() };
            painter.rendererIndexes = new Dictionary<Renderer, int[]> { { painter.paintRenderers[0], new int[] { 0 } } };
            // dualMat stays false here, so the fuel hatch never gets a detail slot.
            paints.Add(painter);
            if (savedata.PaintType[5] != 0)
                painter.Paint(savedata.PaintType[5], savedata.Color[5]);
            #endregion

            #region RIMS
            Material matRim = paintBundle.LoadAsset<Material>("RimRegularPaint.mat");
            Material matRim2 = paintBundle.LoadAsset<Material>("RimMattePaint.mat");
            Material detailMatRim = paintBundle.LoadAsset<Material>("RimDetail.mat");
            GameObject rimPrefab = paintBundle.LoadAsset<GameObject>("Rim.prefab");
            // Rims take save indexes 6 to 9 in the order wheelFL, wheelFR, wheelRL, wheelRR.
            int index = 6;
            foreach (string rim in new string[] { "wheelFL", "wheelFR", "wheelRL", "wheelRR" })
            {
                GameObject rimComponent = GameObject.Instantiate(rimPrefab);
                // The path is built per wheel, for example "wheelFL/tire/rim".
                Transform originalRim = hayosiko.transform.Find($"{rim}/tire/rim");
                rimComponent.transform.SetParent(originalRim);
                rimComponent.transform.localPosition = Vector3.zero;
                rimComponent.transform.localEulerAngles = Vector3.zero;
                rimComponent.transform.localScale = Vector3.one;
                rimComponent.name = "Rim(Clone)";
                rimComponent.layer = 19;
                painter = rimComponent.AddComponent<PaintSystem>();
                paintMat = Object.Instantiate(matRim);
                paintMat2 = Object.Instantiate(matRim2);
                // Each rim gets its own regular and matte copies, arranged like the body parts,
                // with index 3 matte.
                painter.materialList = new List<Material> { paintMat, paintMat, paintMat, paintMat2, paintMat };
                painter.paintRenderers = new List<Renderer> { originalRim.GetComponent<MeshRenderer>() };
                painter.rendererIndexes = new Dictionary<Renderer, int[]> { { painter.paintRenderers[0], new int[] { 0 } } };
                //Detail
                painter.dualMat = true;
                painter.detailMat = detailMatRim;
                paints.Add(painter);
                if (savedata.PaintType[index] != 0)
                    painter.Paint(savedata.PaintType[index], savedata.Color[index]);
                index++;
            }
            // The shared rim prefab is destroyed only after all four rims have been instantiated
            // from it.
            Object.Destroy(rimPrefab);
            #endregion

            // Unload(false) releases the bundle but keeps the assets already loaded from it, which
            // the parts still use.
            paintBundle.Unload(false);

            GameObject player = GameObject.Find("PLAYER");
            GameObject sprayCan = player.transform.Find("Pivot/AnimPivot/Camera/FPSCamera/SprayCan").gameObject;
            // The activator holds the same list object as paints, so both refer to the same ten
            // painters.
            ActivateHayosikoPaint activateScript = sprayCan.AddComponent<ActivateHayosikoPaint>();
            activateScript.paints = paints;
        }

        public override void OnSave()
        {
            // Walks paints in list order, so each part's type and colour land at the index OnLoad
            // reads. A part never painted saves type 0 and the default Color value.
            List<int> paintTypes = new List<int>();
            List<Color> colors = new List<Color>();
            foreach (PaintSystem paint in paints)
            {
                paintTypes.Add(paint.currentPaintType);
                colors.Add(paint.currentColor);
            }
            SaveUtility.WriteFile(new SaveData { PaintType = paintTypes.ToArray(), Color = colors.ToArray() });
        }
    }
}
