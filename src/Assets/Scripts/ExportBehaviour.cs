/*
 * Exports every limb in Global.limbsInWorld as a mod script plus sprite files. Export starts a
 * coroutine that asks for a name in a popup and waits for it. It then builds C# source text in two
 * passes over the limbs: the first declares Limb1, Limb2 and so on and copies sprites, transform
 * and stats. The second links joints and neighbour lists, which may name limbs declared later. The
 * text fills the template asset, and each limb's four sprites are written as PNGs numbered to
 * match the script, so every pass must walk the list in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using System.Threading;
using System.Globalization;
using UnityEngine.Events;
using System;

public class ExportBehaviour : MonoBehaviour
{
    /// <summary>
    /// Template whose CREATURE and STUFFGOESHERE markers are replaced at export.
    /// </summary>
    public TextAsset text;
    public string Name;
    public void Export()
    {
        StartCoroutine(ExportCor());
    }
    public IEnumerator ExportCor()
    {
        // Invariant culture makes interpolated floats use a dot, as in 1.5f. A comma culture would
        // write 1,5f, which reads as two arguments. The setting stays on the thread after export.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        //get the name
        Name = string.Empty;
        // Name is cleared just above so the wait below holds until the popup's button sets it. The
        // input text is cleared too.
        PopupManager.Instance.PopupInputText.text = string.Empty;
        PopupManager.PopupInput("Name Your Entity", new PopupSetting[]
        {
            new PopupSetting{ButtonText = "Export",action = ()=>{
                // Empty input falls back to a default, so Name is never empty once the button is
                // pressed.
                if (PopupManager.Instance.PopupInputText.text != string.Empty)
                {
                    Name = PopupManager.Instance.PopupInputText.text;
                }
                else
                {
                    Name = "Unnamed Creature";
                }
            }}
        });

        // The coroutine resumes only after the button's action has run.
        yield return new WaitUntil(()=> Name != string.Empty);

        //make the actual script
        string script = string.Empty;
        // The generated code relies on Instance being defined where the template inserts it, and
        // it declares person for all later lines.
        script += "PersonBehaviour person = Instance.GetComponent<PersonBehaviour>();\n";
        script += "person.CountDeathAsStat = false;\n";

        // i is the 1-based limb number, used in both variable names and sprite file names.
        int i = 0;
        foreach (LimbBehaviour limb in Global.limbsInWorld)
        {
            i++;
            // The first 14 limbs reuse person.Limbs[0..13]. From limb 15 on, the script clones
            // person.Limbs[13], appends the clone to the array and removes its HingeJoint2D. The
            // second pass adds a fresh joint for limbs that have one.
            if (i > 14)
            {
                script += $"  GameObject Limb{i} = Instantiate<GameObject>(person.Limbs[13].gameObject, person.Limbs[13].transform.parent);\n";
                script += $"  var limbos{i} = person.Limbs.ToList();\n";
                script += $"  limbos{i}.Add(Limb{i}.GetComponent<LimbBehaviour>());\n";
                script += $"  person.Limbs = limbos{i}.ToArray();\n";
                script += $"  GameObject.Destroy(Limb{i}.GetComponent<HingeJoint2D>());\n";
            }
            else
            {
                script += $"  GameObject Limb{i} = person.Limbs[{i - 1}].gameObject;\n";
            }
            // Paths match the files written at the end: Name Bob and limb 2 give
            // BobCreatureSprites/LimbSpriteSkin2.png.
            script += $"  Limb{i}.GetComponent<SpriteRenderer>().sprite = ModAPI.LoadSprite(\"{Name}CreatureSprites/LimbSpriteSkin{i}.png\");\n";
            script += $"  Limb{i}.GetComponent<SpriteRenderer>().material.SetTexture(\"_FleshTex\", ModAPI.LoadSprite(\"{Name}CreatureSprites/LimbSpriteFlesh{i}.png\").texture);\n";
            script += $"  Limb{i}.GetComponent<SpriteRenderer>().material.SetTexture(\"_BoneTex\", ModAPI.LoadSprite(\"{Name}CreatureSprites/LimbSpriteBone{i}.png\").texture);\n";
            script += $"  Limb{i}.GetComponent<SpriteRenderer>().material.SetTexture(\"_DamageTex\", ModAPI.LoadSprite(\"{Name}CreatureSprites/LimbSpriteDamage{i}.png\").texture);\n";
            script += $"  Limb{i}.transform.localPosition = new Vector3({limb.transform.localPosition.x}f, {limb.transform.localPosition.y}f, {limb.transform.localPosition.z}f);\n";
            // Multiplying by the sign of the person's x scale negates the angles when the person
            // is mirrored.
            script += $"  Limb{i}.transform.eulerAngles = new Vector3({limb.transform.eulerAngles.x}f, {limb.transform.eulerAngles.y}f, {limb.transform.eulerAngles.z}f) * Mathf.Sign(person.transform.localScale.x);\n";
            script += $"  Limb{i}.GetComponent<LimbBehaviour>().RoughClassification = LimbBehaviour.BodyPart.{limb.RoughClassification.ToString()};\n";
            script += $"  Limb{i}.GetComponent<SpriteRenderer>().sortingLayerName = \"{limb.GetComponent<SpriteRenderer>().sortingLayerName}\";\n";
            script += $"  Limb{i}.GetComponent<SpriteRenderer>().sortingOrder = {limb.GetComponent<SpriteRenderer>().sortingOrder};\n";
            script += $"  Limb{i}.GetComponent<LimbBehaviour>().BaseStrength = {limb.BaseStrength}f;\n";
            script += $"  Limb{i}.GetComponent<LimbBehaviour>().BloodMuscleStrengthRatio = {limb.BloodMuscleStrengthRatio}f;\n";
            // InitialHealth and Health both take the editor limb's Health.
            script += $"  Limb{i}.GetComponent<LimbBehaviour>().InitialHealth = {limb.Health}f;\n";
            script += $"  Limb{i}.GetComponent<LimbBehaviour>().Health = {limb.Health}f;\n";
            script += $"  Limb{i}.GetComponent<LimbBehaviour>().FakeUprightForce = {limb.FakeUprightForce}f;\n";
            script += $"  Limb{i}.GetComponent<LimbBehaviour>().BreakingThreshold = {limb.BreakingThreshold}f;\n";
            script += $"  Limb{i}.GetComponent<LimbBehaviour>().Vitality = {limb.Vitality}f;\n";
            // Each vital part becomes Bounds built from its local position and its box collider
            // size, with depth 1. A limb without parts gets null. Trailing commas are legal in C#
            // initialisers.
            if (limb.VitalParts.Count > 0)
            {
                script += $"  Limb{i}.GetComponent<LimbBehaviour>().VitalParts = new Bounds[] " + "{\n";
                foreach (VitalPart part in limb.VitalParts)
                {
                    var col = part.GetComponent<BoxCollider2D>();
                    script += $"new Bounds(new Vector3({part.transform.localPosition.x}f,{part.transform.localPosition.y}f,{part.transform.localPosition.z}f),new Vector3({col.size.x}f,{col.size.y}f,1f)),\n";
                }
                script += "};\n";
            }
            else
            {
                script += $"  Limb{i}.GetComponent<LimbBehaviour>().VitalParts = null;\n";
            }

            if (limb.Grip != null)
            {
                // Grip x and y are copied, while z is always ModAPI.PixelSize × 6.
                script += $"  Limb{i}.AddComponent<GripBehaviour>().GripPosition = new Vector3({limb.Grip.transform.localPosition.x}f, {limb.Grip.transform.localPosition.y}f, ModAPI.PixelSize * 6f);\n";
            }
            // A limb with no incoming connection is marked as a pump with lungs. Every such limb
            // gets this, not just one.
            if (limb.connectedTo == null)
            {
                script += $"  Limb{i}.GetComponent<CirculationBehaviour>().IsPump = true;\n";
                script += $"  Limb{i}.GetComponent<LimbBehaviour>().HasLungs = true;\n";
            }
            else
            {
                script += $"  Limb{i}.GetComponent<CirculationBehaviour>().IsPump = false;\n";
                script += $"  Limb{i}.GetComponent<LimbBehaviour>().HasLungs = false;\n";
            }
            // Only torso limbs are lethal to break and carry a brain.
            if (limb.RoughClassification == LimbBehaviour.BodyPart.Torso)
            {
                script += $"  Limb{i}.GetComponent<LimbBehaviour>().IsLethalToBreak = true;\n";
                script += $"  Limb{i}.GetComponent<LimbBehaviour>().HasBrain = true;\n";
            }
            else
            {
                script += $"  Limb{i}.GetComponent<LimbBehaviour>().IsLethalToBreak = false;\n";
                script += $"  Limb{i}.GetComponent<LimbBehaviour>().HasBrain = false;\n";
            }
        }

        script += $"  int limbCount = {i};\n";
        script += "\n";
        // In the second pass every Limb variable already exists, so joints and neighbour lists can
        // name any limb.
        i = 0;
        foreach (LimbBehaviour limb in Global.limbsInWorld)
        {
            i++;
            if (limb.Joint != null)
            {
                // Limb 3 and the cloned limbs above 14 get a new HingeJoint2D. Other limbs use the
                // joint their person limb already has.
                if(((i -1 )== 2) || (i > 14))
                {
                    script += $"  Limb{i}.GetComponent<LimbBehaviour>().Joint = Limb{i}.AddComponent<HingeJoint2D>();\n";
                    script += $"  Limb{i}.GetComponent<LimbBehaviour>().HasJoint = true;\n";
                }
      
                // Limb 3 also gets a new GoreStringBehaviour, while other limbs set Other on an
                // existing one. IndexOf + 1 turns a list position into a limb number, so position
                // 0 is Limb1.
                if (i == 3)
                {
                    script += $"  Limb{i}.AddComponent<GoreStringBehaviour>().Other = Limb{Global.limbsInWorld.IndexOf(limb.Joint.connectedBody)+1}.GetComponent<Rigidbody2D>();\n";
                }
                else
                {
                    script += $"  Limb{i}.GetComponent<GoreStringBehaviour>().Other = Limb{Global.limbsInWorld.IndexOf(limb.Joint.connectedBody) + 1}.GetComponent<Rigidbody2D>();\n";
                }

                // The joint is read back through LimbBehaviour.Joint, so the same lines serve both
                // reused and added joints.
                script += $"  var Limb{i}Joint = Limb{i}.GetComponent<LimbBehaviour>().Joint;\n";
                script += $"  Limb{i}Joint.anchor = new Vector2({limb.Joint.anchor.x}f, {limb.Joint.anchor.y}f);\n";
                script += $"  Limb{i}Joint.autoConfigureConnectedAnchor = true;";
                script += $"  Limb{i}Joint.connectedBody = Limb{Global.limbsInWorld.IndexOf(limb.Joint.connectedBody)+1}.GetComponent<Rigidbody2D>();\n";
                // limits is a struct property, so the script copies it, sets min and max from
                // bodyLimits x and y, and assigns it back.
                script += $"  var lim{i} = Limb{i}Joint.limits;\nlim{i}.min = {limb.Joint.bodyLimits.x}f;\nlim{i}.max = {limb.Joint.bodyLimits.y}f;\nLimb{i}Joint.limits = lim{i};\n";
            }
            else
            {
                // Limb 3 without a joint skips the rest of this pass, including its neighbour
                // arrays and useLimits.
                if((i - 1) == 2)
                {
                    continue;
                }
                // Other limbs without a joint have the joint destroyed and HasJoint cleared.
                script += $"  GameObject.Destroy(Limb{i}.GetComponent<LimbBehaviour>().Joint);\n";
                script += $"  Limb{i}.GetComponent<LimbBehaviour>().HasJoint = false;\n";
            }
            // The same neighbour set fills four arrays: the To limb of each outgoing connection,
            // then the From limb of the incoming one if present.
            script += $"  Limb{i}.GetComponent<ConnectedNodeBehaviour>().Connections = new ConnectedNodeBehaviour[]"+"{\n";
            foreach (NodeConnection con in limb.Connections)
            {
                script += $"       Limb{Global.limbsInWorld.IndexOf(con.To)+1}.GetComponent<ConnectedNodeBehaviour>(),\n";
            }
            if(limb.connectedTo != null)
            {
                script += $"       Limb{Global.limbsInWorld.IndexOf(limb.connectedTo.From) + 1}.GetComponent<ConnectedNodeBehaviour>(),\n";
            }
            script+=  "   };\n";
            script += $"  Limb{i}.GetComponent<CirculationBehaviour>().PushesTo = new CirculationBehaviour[]" + "{\n";
            foreach (NodeConnection con in limb.Connections)
            {
                script += $"       Limb{Global.limbsInWorld.IndexOf(con.To) + 1}.GetComponent<CirculationBehaviour>(),\n";
            }
            if(limb.connectedTo != null)
            {
                script += $"       Limb{Global.limbsInWorld.IndexOf(limb.connectedTo.From) + 1}.GetComponent<CirculationBehaviour>(),\n";
            }
            script += "   };\n";
            script += $"  Limb{i}.GetComponent<LimbBehaviour>().ConnectedLimbs = new List<LimbBehaviour>()" + "{\n";
            foreach (NodeConnection con in limb.Connections)
            {
                script += $"       Limb{Global.limbsInWorld.IndexOf(con.To) + 1}.GetComponent<LimbBehaviour>(),\n";
            }
            if(limb.connectedTo != null)
            {
                script += $"       Limb{Global.limbsInWorld.IndexOf(limb.connectedTo.From) + 1}.GetComponent<LimbBehaviour>(),\n";
            }
            script += "   };\n";
            script += $"  Limb{i}.GetComponent<SkinMaterialHandler>().adjacentLimbs = new SkinMaterialHandler[]" + "{\n";
            foreach (NodeConnection con in limb.Connections)
            {
                script += $"       Limb{Global.limbsInWorld.IndexOf(con.To) + 1}.GetComponent<SkinMaterialHandler>(),\n";
            }
            if(limb.connectedTo != null)
            {
                script += $"       Limb{Global.limbsInWorld.IndexOf(limb.connectedTo.From) + 1}.GetComponent<SkinMaterialHandler>(),\n";
            }
            script += "   };\n";
            if (limb.Joint != null)
            {
                // bool.ToString gives True or False, and ToLower turns these into C# literals.
                script += $"  Limb{i}Joint.useLimits = {limb.UsingLimits.ToString().ToLower()};\n";

            }
        }

        //export
        i = 0;
        // Directory.CreateDirectory does nothing if the folder already exists.
        if (!File.Exists($"{Application.persistentDataPath}/Creatures"))
        {
            Directory.CreateDirectory($"{Application.persistentDataPath}/Creatures");
        }
        // The folder name is Name plus the count of existing creature folders: Bob with three
        // folders already present gives Creatures/Bob3.
        var folder = $"{Application.persistentDataPath}" + $"/Creatures/{Name}{Directory.GetDirectories($"{Application.persistentDataPath}/Creatures").Length}";
        Directory.CreateDirectory(folder);
        Directory.CreateDirectory(folder + "/" + Name + "CreatureSprites");

        // CREATURE becomes the name and STUFFGOESHERE becomes the generated script.
        File.WriteAllText(folder + "/export.txt", text.text.Replace("CREATURE",Name).Replace("STUFFGOESHERE",script));
        // Limbs are numbered as in the script, so each generated sprite path finds its file.
        foreach (LimbBehaviour limb in Global.limbsInWorld)
        {
            i++;
            // EncodeToPNG writes the whole texture behind each sprite.
            File.WriteAllBytes(folder + $"/{Name}CreatureSprites/LimbSpriteSkin{i}.png", limb.SkinSprite.texture.EncodeToPNG());
            File.WriteAllBytes(folder + $"/{Name}CreatureSprites/LimbSpriteFlesh{i}.png", limb.FleshSprite.texture.EncodeToPNG());
            File.WriteAllBytes(folder + $"/{Name}CreatureSprites/LimbSpriteBone{i}.png", limb.BoneSprite.texture.EncodeToPNG());
            File.WriteAllBytes(folder + $"/{Name}CreatureSprites/LimbSpriteDamage{i}.png", limb.DamSprite.texture.EncodeToPNG());
        }
        // Shows the result in the system file browser.
        Extens.OpenFolder(folder);
    }

}
