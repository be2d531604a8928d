/*
 * Supplies ship names by picking one at random from a fixed list of strings. The constructor fills
 * the list once, and every later call to getRandomName draws from that same list. Each draw first
 * reseeds Unity's shared random generator from the time since startup, so the pick depends on when
 * it is called.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Each instance holds its own copy of the list, and names can repeat across calls because nothing
/// is removed once it is picked.
/// </summary>
public class SubmarineNames
{
    /// <summary>
    /// Holds only strings, which is what makes the string cast in getRandomName valid. It is filled
    /// once in the constructor and never changed afterwards.
    /// </summary>
    private ArrayList _names;

    // Use this for initialization
    public SubmarineNames()
    {
        // The list must exist before init runs, since init adds to it directly.
        _names = new ArrayList();
        init();
    }

    /// <summary>
    /// Returns one entry chosen uniformly by position, so "USS Perch", which is added twice, is
    /// twice as likely as any other name.
    /// </summary>
    public string getRandomName()
    {
        // Reseeding sets Unity's global random state, which also changes what any other code
        // drawing from UnityEngine.Random gets next. The seed is milliseconds since startup, so at
        // 2.5 seconds the seed is 2500. Two calls within the same millisecond get the same seed
        // and therefore the same name.
        UnityEngine.Random.InitState((int)(1000 * Time.realtimeSinceStartup));
        int dummy1 = UnityEngine.Random.Range(0, 0);
        // The integer overload of Range excludes its upper bound, so pos runs from 0 to Count
        // minus 1 and always indexes a valid entry. With the 152 entries added by init, pos is
        // between 0 and 151. An empty list would make this return 0 and the lookup below throw,
        // but the constructor always fills the list first.
        int pos = UnityEngine.Random.Range(0, _names.Count);

        return (string)_names[pos];
    }

    /// <summary>
    /// Order of the adds sets each name's index, but nothing depends on a particular index because
    /// names are only ever picked at random.
    /// </summary>
    private void init()
    {
        _names.Add("USS Barracuda");
        _names.Add("USS Bass");
        _names.Add("USS Bonita");
        _names.Add("USS Argonaut");
        _names.Add("USS Narwhal");
        _names.Add("USS Nautilus");
        _names.Add("USS Dolphin");
        _names.Add("USS Cachalot");
        _names.Add("USS Cuttlefish");
        _names.Add("USS Porpoise");
        _names.Add("USS Pike");
        _names.Add("USS Shark");
        _names.Add("USS Tarpon");
        _names.Add("USS Perch");
        _names.Add("USS Pickerel");
        _names.Add("USS Permit");
        _names.Add("USS Plunger");
        _names.Add("USS Pollack");
        _names.Add("USS Pompano");
        _names.Add("USS Salmon");
        _names.Add("USS Seal");
        _names.Add("USS Skipjack");
        _names.Add("USS Snapper");
        _names.Add("USS Stingray");
        _names.Add("USS Sturgeon");
        _names.Add("USS Sargon");
        _names.Add("USS Saury");
        _names.Add("USS Spearfish");
        _names.Add("USS Sculpin");
        _names.Add("USS Sailfish");
        _names.Add("USS Swordfish");
        _names.Add("USS Seadragon");
        _names.Add("USS Sealion");
        _names.Add("USS Searaven");
        _names.Add("USS Seawolf");
        _names.Add("USS Tambor");
        _names.Add("USS Tautog");
        _names.Add("USS Thresher");
        _names.Add("USS Triton");
        _names.Add("USS Trout");
        _names.Add("USS Tuna");

        _names.Add("USS Mackerel");
        _names.Add("USS Marlin");
        _names.Add("USS Gar");
        _names.Add("USS Grampus");
        _names.Add("USS Grayback");
        _names.Add("USS Grayling");
        _names.Add("USS Grenader");
        _names.Add("USS Gudgeon");
        _names.Add("USS Gato");
        _names.Add("USS Greenling");
        _names.Add("USS Grouper");
        _names.Add("USS Growler");
        _names.Add("USS Grunion");
        _names.Add("USS Guardfish");
        _names.Add("USS Albacore");
        _names.Add("USS Amberjack");
        _names.Add("USS Barb");
        _names.Add("USS Blackfish");
        _names.Add("USS Bluefish");
        _names.Add("USS Bonefish");
        _names.Add("USS Cod");
        _names.Add("USS Cero");
        _names.Add("USS Corvina");
        _names.Add("USS Darter");
        _names.Add("USS Drum");
        _names.Add("USS Flying Fish");
        _names.Add("USS Finback");
        _names.Add("USS Haddock");
        _names.Add("USS Halibut");
        _names.Add("USS Herring");
        _names.Add("USS Kingfish");
        _names.Add("USS Shad");
        _names.Add("USS Silversides");
        _names.Add("USS Trigger");
        _names.Add("USS Wahoo");
        _names.Add("USS Whale");
        _names.Add("USS Angler");
        _names.Add("USS Bashaw");
        _names.Add("USS Bluegill");
        _names.Add("USS Bream");
        _names.Add("USS Cavalla");
        _names.Add("USS Cobia");
        _names.Add("USS Croaker");
        _names.Add("USS Dace");
        _names.Add("USS Dorado");
        _names.Add("USS Flasher");
        _names.Add("USS Flier");
        _names.Add("USS Flounder");
        _names.Add("USS Gabilan");
        _names.Add("USS Gunnel");
        _names.Add("USS Gurnard");
        _names.Add("USS Haddo");
        _names.Add("USS Hake");
        _names.Add("USS Harder");
        _names.Add("USS Hoe");
        _names.Add("USS Jack");
        _names.Add("USS Lapon");
        _names.Add("USS Mingo");
        _names.Add("USS Muskallunge");
        _names.Add("USS Paddle");
        _names.Add("USS Pargo");
        _names.Add("USS Peto");
        _names.Add("USS Pogy");
        _names.Add("USS Pompom");
        _names.Add("USS Puffer");
        _names.Add("USS Rasher");
        _names.Add("USS Raton");
        _names.Add("USS Ray");
        _names.Add("USS Redfin");
        _names.Add("USS Robalo");
        _names.Add("USS Rock");
        _names.Add("USS Runner");
        _names.Add("USS Sawfish");
        _names.Add("USS Scamp");
        _names.Add("USS Scorpion");
        _names.Add("USS Snook");
        _names.Add("USS Steelhead");
        _names.Add("USS Sunfish");
        _names.Add("USS Tunny");
        _names.Add("USS Tinosa");
        _names.Add("USS Balao");
        _names.Add("USS Billfish");
        _names.Add("USS Bowfin");
        _names.Add("USS Cabrilla");
        _names.Add("USS Capelin");
        _names.Add("USS Cisco");
        _names.Add("USS Crevalle");
        _names.Add("USS Devilfish");
        _names.Add("USS Dragonet");
        _names.Add("USS Escolar");
        _names.Add("USS Hackleback");
        _names.Add("USS Lancetfish");
        _names.Add("USS Ling");
        _names.Add("USS Lionfish");
        _names.Add("USS Manta");
        _names.Add("USS Moray");
        _names.Add("USS Roncador");
        _names.Add("USS Sabalo");
        _names.Add("USS Sablefish");
        _names.Add("USS Seahorse");
        _names.Add("USS Skate");
        _names.Add("USS Tang");
        _names.Add("USS Tilefish");
        _names.Add("USS Apogon");
        _names.Add("USS Batfish");
        _names.Add("USS Archerfish");
        _names.Add("USS Burrfish");
        // Second add of this name; the list keeps duplicates, so this entry occupies its own
        // index.
        _names.Add("USS Perch");
        _names.Add("USS Blower");
        _names.Add("USS Wrasse");
        _names.Add("USS Kelpfish");
        
    }
}
