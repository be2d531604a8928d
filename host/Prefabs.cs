// The game's prefabs, built in code: what Resources.Load names (torpedo, shells, depth charge, status message,
// map icons, materials) and the twelve Japanese ship classes that ShipsManager instantiates.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class Prefabs
    {
        /// <summary>
        /// Every object made while registering: prefab roots and the blanks FillBlanks adds; in
        /// asset mode it is the pool FillBlanks searches, and each Register starts it empty.
        /// </summary>
        public static readonly List<GameObject> Made = new List<GameObject>();
        /// <summary>
        /// Ship class name to prefab root; Ship(name) throws KeyNotFoundException for a name not
        /// registered.
        /// </summary>
        static readonly Dictionary<string, GameObject> _ships = new Dictionary<string, GameObject>();

        public static GameObject Ship(string name) => _ships[name];

        public static void Register()
        {
            // Clearing first lets Register run again without keeping old prefabs.
            Made.Clear();
            _ships.Clear();
            // CreatingAssets switches Build.FillBlanks and Build's blank-making to the prefab
            // list; the finally resets it even if building throws, so later scenes fill from their
            // own objects.
            PlayerLoop.CreatingAssets = true;
            try
            {
                Resources();
                Ships();
                // Filled last, so a game-type field can point at a component on any prefab or
                // prefab child made above, the first in making order.
                FillBlanks();
            }
            finally
            {
                PlayerLoop.CreatingAssets = false;
            }
        }

        /// <summary>
        /// Asset only records the object in Made; Resource is what puts it in PlayerLoop.Resources
        /// under its name.
        /// </summary>
        static GameObject Asset(string name, params Type[] components)
        {
            GameObject go = Obj(name, null, components);
            Made.Add(go);
            return go;
        }

        static Rigidbody Body(GameObject go, float mass, bool gravity)
        {
            // Reuses a Rigidbody the object already has, else adds one.
            Rigidbody body = go.Get<Rigidbody>() ?? go.Add<Rigidbody>();
            body.mass = mass;
            body.useGravity = gravity;
            return body;
        }

        /// <summary>
        /// Keyed by the object's name; a second object of the same name replaces the first.
        /// </summary>
        static void Resource(GameObject go) => PlayerLoop.Resources[go.name] = go;

        static void Resources()
        {
            GameObject torpedo = Asset("Torpedo", typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource));
            torpedo.Get<BoxCollider>().size = new Vector3(0.03f, 0.03f, 0.4f);
            Rigidbody torpedoBody = Body(torpedo, 1f, false);
            // Solid-box moment of inertia across the long axis, m(a² + b²)/12 with m = 1: (0.0009
            // + 0.16)/12 ≈ 0.0134.
            torpedoBody.inertia = (0.03f * 0.03f + 0.4f * 0.4f) / 12f;
            torpedoBody.angularDrag = 5f;
            // The schraube1 child sits at the torpedo's origin and exists before the Torpedo
            // script is added.
            Obj("schraube1", torpedo.transform);
            torpedo.Add<Torpedo>();
            Resource(torpedo);

            GameObject bullet = Asset("Bullet", typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(MeshRenderer));
            bullet.Get<SphereCollider>().size = new Vector3(0.02f, 0.02f, 0.02f);
            Body(bullet, 0.1f, true);
            bullet.Add<Bullet>();
            Resource(bullet);

            GameObject shell = Asset("Destroyer Bullet", typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(MeshRenderer));
            shell.Get<SphereCollider>().size = new Vector3(0.02f, 0.02f, 0.02f);
            // mass and drag that carry a shell as far as the ships' gun pitch tables aim it (1.2 km at 5.6°, 1.9 km at 12.2°, 2.6 km at 29°)
            Body(shell, 0.16f, true).drag = 0.32f;
            shell.Add<IJNDestroyerBullet>();
            Resource(shell);

            // The depth charge has no Rigidbody or collider, only its sound, a mesh child and its
            // script.
            GameObject charge = Asset("Depth Charge", typeof(AudioSource));
            Obj("Depth Charge Mesh", charge.transform, typeof(MeshRenderer));
            charge.Add<DepthCharge>();
            Resource(charge);

            Resource(Asset("Tracer Bullet", typeof(Light)));
            // Hud here is this class's method, which hides the Hud camera field brought in from
            // Build by using static.
            GameObject status = Hud(Asset("Status Message"), typeof(tk2dTextMesh), typeof(StatusMessage));
            status.Get<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.UpperLeft; // its offsets count from the top left
            Resource(status);
            Resource(Hud(Asset("WayPoint"), typeof(tk2dSprite), typeof(WayPointFlag)));
            Resource(Hud(Asset("Detail Map Circle Text"), typeof(tk2dTextMesh)));
            foreach (string icon in new[] { "Map Ship Position", "Map Warship Position", "Map Enemy Submarine Position", "Map Ship Course" })
                Resource(Hud(Asset(icon), typeof(tk2dSprite)));
        }

        // A HUD prefab: drawn by its renderer, placed by its camera anchor (the scripts set the camera).
        static GameObject Hud(GameObject go, Type look, params Type[] scripts)
        {
            // Unlike Build's Hud2D, no camera, pixel offset or position is set; in the tk2d anchor
            // shown, placing does nothing while its camera is null.
            go.AddComponent(typeof(MeshRenderer));
            go.AddComponent(look);
            go.AddComponent(typeof(tk2dCameraAnchor));
            foreach (Type t in scripts)
                go.AddComponent(t);
            return go;
        }

        // Each class: its prefab, its script, its length and beam in metres, and the parts its script finds.
        static void Ships()
        {
            // Parts lists are comma-separated Path strings; warship extends freighter with
            // schornstein2 and schraube2.
            string freighter = "ROOT/schornstein1,ROOT/schraube1/ijn_freighter_schraube";
            string warship = freighter + ",ROOT/schornstein2,ROOT/schraube2/ijn_freighter_schraube";
            // Three guns, kanone1 to kanone3, each with barrels schuss1 and schuss2 under the gun
            // model's own ROOT.
            string destroyerGuns = "ROOT/kanone1/ijn_destroyer_canon/ROOT/schuss1,ROOT/kanone1/ijn_destroyer_canon/ROOT/schuss2," +
                "ROOT/kanone2/ijn_destroyer_canon/ROOT/schuss1,ROOT/kanone2/ijn_destroyer_canon/ROOT/schuss2," +
                "ROOT/kanone3/ijn_destroyer_canon/ROOT/schuss1,ROOT/kanone3/ijn_destroyer_canon/ROOT/schuss2";
            Ship("IJN Battleship", typeof(IJNBattleship), 263f, 36f, warship);
            Ship("IJN Carrier", typeof(IJNCarrier), 257f, 26f, warship);
            Ship("IJN Destroyer", typeof(IJNDestroyer), 118f, 11f, warship + "," + destroyerGuns);
            Ship("IJN Fishing Boat A", typeof(IJNFishingBoatA), 25f, 6f, freighter);
            Ship("IJN Gunboat", typeof(IJNGunboat), 80f, 10f, warship + ",ROOT/kanone1/ijn_gunboat_canon/ROOT/schuss1,ROOT/kanone2/ijn_gunboat_canon/ROOT/schuss1");
            Ship("IJN Heavy Cruiser", typeof(IJNHeavyCruiser), 200f, 20f, warship);
            Ship("IJN Kaidai Submarine", typeof(IJNKaidaiSubmarine), 100f, 8f, warship + ",ROOT/kanone1/ijn_kaidai_sub_canon/ROOT/schuss1");
            Ship("IJN Light Cruiser", typeof(IJNLightCruiser), 162f, 14f, warship + ",ROOT/schornstein3,ROOT/kanone1/ijn_l-cruiser_canon/ROOT/schuss1,ROOT/kanone2/ijn_l-cruiser_canon/ROOT/schuss1");
            Ship("IJN Medium Freighter A", typeof(IJNMediumFreighterA), 130f, 17f, freighter);
            Ship("IJN Small Freighter B", typeof(IJNSmallFreighterB), 90f, 13f, freighter);
            Ship("IJN Tanker A", typeof(IJNTankerA), 150f, 20f, freighter);
            Ship("IJN Troop Transporter", typeof(IJNTroopTransporter), 140f, 18f, freighter);
        }

        static void Ship(string name, Type script, float length, float beam, string parts)
        {
            // the class's script on the prefab's root, as ShipsManager measures and compares the root
            GameObject ship = Asset(name, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource));
            // Lengths come in metres and become world units through Constants.METER_PER_UNIT.
            float l = length / Constants.METER_PER_UNIT, b = beam / Constants.METER_PER_UNIT;
            // Beam across x, a fixed height of 0.6 units, length along z.
            ship.Get<BoxCollider>().size = new Vector3(b, 0.6f, l);
            Rigidbody body = Body(ship, 1000f, false);
            // Thin-rod inertia about the centre, m l²/12 with m = 1000.
            body.inertia = body.mass * l * l / 12f;
            body.angularDrag = 2f;
            // ROOT/bug and ROOT/heck sit at the two ends of the collider box, -l/2 and +l/2 along
            // z.
            ship.Path("ROOT/bug").localPosition = new Vector3(0f, 0f, -l / 2f);
            ship.Path("ROOT/heck").localPosition = new Vector3(0f, 0f, l / 2f);
            // Path reuses nodes, so shared prefixes such as ROOT or
            // kanone1/ijn_destroyer_canon/ROOT are made once.
            foreach (string part in parts.Split(','))
            {
                Transform t = ship.Path(part);
                // the guns stand on deck from bow to stern, the barrels of a gun side by side, so no two shells meet
                if (part.Contains("/schuss"))
                {
                    // t is .../ROOT/schussN, so three parents up is kanoneN; part[11] is the digit
                    // after "ROOT/kanone", giving z = -l/4, 0 and +l/4 for guns 1, 2 and 3, at a
                    // height of 0.3.
                    t.parent.parent.parent.localPosition = new Vector3(0f, 0.3f, l * (part[11] - '2') / 4f);
                    // part[^1] is the barrel's digit: schuss1 sits 0.05 to the left, any other
                    // 0.05 to the right.
                    t.localPosition = new Vector3(part[^1] == '1' ? -0.05f : 0.05f, 0f, 0f);
                }
            }
            // The script is added only after the collider, body and parts exist.
            ship.AddComponent(script);
            // The fire effect is a separate prefab in Made, not a child of the ship, handed to the
            // script through _fireOnDeck.
            ship.Get<Ship>()._fireOnDeck = Asset(name + " Fire On Deck", typeof(ParticleSystem), typeof(MirzaBeig.ParticleSystems.ParticleSystems));
            // A repeated name replaces the earlier prefab.
            _ships[name] = ship;
        }
    }
}
