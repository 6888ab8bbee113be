/*
 * One letter with its chance, read from a JSON object whose "l" key gives the letter and "r" key
 * the chance as a float.
 */
using SimpleJSON;

public class SupplyLetter {
    public string letter { get; set; }

    public float chance { get; set; }

    public static SupplyLetter ParseInfo(JSONNode jsonNode) {

        var n_letter = jsonNode["l"].Value;
        var n_chance = jsonNode["r"].AsFloat;

        return new SupplyLetter {
            letter = n_letter,
            chance = n_chance
        };
    }
}
