/*
 * Keeps static tables for filtering player names and for AI players, and helpers that read them.
 * LoadWords builds new arrays every time it is called. GetGreeting and GetRandomBallFired index
 * those arrays without loading them, so LoadWords must already have run. checkSwearing loads the
 * tables, turns empty input into a generated guest name, and replaces any name that contains a
 * listed entry with a random entry from NiceNames.
 */
using UnityEngine;

public class BannedWords : MonoBehaviour
{
    /// <summary>
    /// These fields stay null until LoadWords runs, and each call replaces them with new arrays.
    /// </summary>
    public static string[] BannedList;
    public static string[] NiceNames;
    public static string[] NewNames;
    public static string[] butcherWords;
    public static int[] aiAvatar;
    public static string[] aiNames;
    public static string[] aiGreeting;
    public static string[] aiBallFired;
    public static void LoadWords()
    {

        // checkSwearing lowercases the name before matching, so an entry with capitals could never
        // match. A short entry also matches inside any longer word.
        BannedList = new string[]{"cock","fuck","twat","dick","shit","arse","fag","cunt","prat","prick","nigger","nigga","bastard","pussy","penis","vagina","piss",
        "slut","slag","lesbian","dyke","dike","gay","homo","slant","whore","anus","bitch","tits","bollocks","chink","dildo","retard","bellend","jizz","kunt","lesbo"
        ,"minge","negro","paki","queef","queer","smeg","testicle","wank", "8=", "b=", "crap", "sex", "shag","schlong","nonce", "paedo", "saville",
        "p3nis", "ponce", "spunk", "anal", "fanny", "s3x","willy", ".co", "d1ck", "semen", "secks" };

        // These names are returned when a name is rejected. A repeated entry is picked twice as
        // often as the others.
        NiceNames = new string[] {"RainbowPrincess","Pixie Dust","Buttercup","Tulip","Sparkle Sparkle","Fairy Princess","Potty Mouth","Unicorn", "It's So Fluffy!", "OMG, Shoes!",
        "Tinkle Fairy", "Bluebell", "Daisy", "I <3 FOG", "Rose Petal", "Alreet Pet", "Candyfloss", "Pumpkin", "Cupcake", "Sunshine", "I'm so Lovely", "Cuddles", 
        "Sweary Mary", "Peaches", "Sweetie", "Baby Boo", "Cookie Monster", "Cutesy Pie", "Princess", "Clueless", "Spanners!", "Bubbles", "Little Miss Sparkles", 
        "Sugarplum", "Boo-boo", "Buttercup", "Casanova", "Champ", "Dumpling", "Peanut Butter", "Schnookums", "Stinker", "Tarzan", "Tiger", "Munchkin", "Minion", 
        "Bambi", "Cookie"};

        NewNames = new string[] { "Philip Pirrip", "Miss Havisham", "Rufus", "Hamilton Fitzwilliam", "Declan", "Carlton", "Ruben", "Seraphina", "Edwina", "Hyasinth", "Matilde",
        "Harry", "Henry", "Oliver", "Felix", "William", "Elizibeth", "Nile Adams", "Geoffrey", "Aurora", "Delilah", "Vivian", "Holden", "Herbert", "Simeon", "Cecil", "Theadore",
        "Timothy", "Kenneth", "Larry", "Jim", "Bill", "Robert", "Sherlock", "Mycroft","Edwin B. Masterson V","Harvey Miller","Joe Anthony","Roy McAvoy","Pat Pemberton","Shivas Irons",
        "Walter Hagan","Bobby Jones","Kenny Lee Puckett","Edgar Alan" };

        aiNames = new string[] { "woochough", "cubwoo", "sniper_1995", "wkdCARL", "masterraver", "chubster", "Crazy Chick", "Par Princess", "King of Swing", "meep", "Jokes on you", 
        "you lose", "I love BACON", "Cobblepot52", "Shaker5", "No", "BALL5", "Sonichu", "robocod", "chinder", "Alfonzo", "reaper", "chuckster", "banana man", "turkey", "bobomb", 
        "mega mushroom", "lumberjack", "dont care", "knackered", "batman", "euthyme", "Dave", "Jackie Chan", "LEEEE", "bored", "beelzeboss", "Lemon Drizzle", "Fruit Cake", "RGangsta69",
        "qwerty", "Mad Moxxie", "The Stink", "YOLO", "Gandalf", "80085", "master sploder", "Kevin Bacon", "Yo momma", "urban sniper92", "sucky", "Father Ted", "PlumpWonga", 
        "ExperiencedDwarf", "ViralCluck", "Ribbit21", "Majestic Banjo", "Rampant Venus", "Cookie", "Alpha Fart", "Skedaddle", "FizzyToffee", "walnut3", "Frugal Kangaroo", "The Mechanic", 
        "Irish Hiker", "Python", "Crumb", "Lethal Potato", "Hypnotic Elf", "Gorilla Grod", "Lewd Yak", "Hippo", "Crumpet", "Wotsit", "ad09d0", "Danny", "TOM", "Katee", "Italian Stallion", 
        "Raging Rambo", "Knut", "Fay", "Turokk", "Dave", "John", "Joe", "Sausage", "Squeek", "Bucket9", "Panini", "DaniDc", "Calum", "Craig", "Egon", "Blofeld", "Tina", "t120s", "Trollololol", 
        "Todd", "ascxs", "Kenny", "Dave", "Kyle","Guest1234", "Guest1522", "Guest2354", "Guest2321", "Guest4344", 
        "Guest1023", "Guest3254", "Guest1982", "Guest3879", "Guest1859", "Guest2114", "Guest4869", "Guest5032", "Guest1111",
        "Guest2222", "Guest3333", "Guest4444", "Guest1989", "Guest2493", "Guest4322", "Guest4432", "Guest5321", "Guest12119",
        "Guest4321", "Guest2155", "Guest5989", "Guest3899", "Guest1834", "Guest1920", "Guest1080", "GuEst1960", "Guest1180", 
        "Guest1199", "Guest3588", "Guest1260", "Guest4580", "Guest4432", "Guest1999", "Guest1889", "Guest1782", "Guest2344",
        "Guest4352", "Guest3069", "Guest1203", "Guest1608", "Guest4682", "Guest1000", "Guest1001", "Guest2287",
        "Guest5647", "Guest3323", "Guest2910"};

        aiAvatar = new int[] { 0,5,9,0,2,3,3,6,8,8,2,8,0,5,7,7,0,1,6,0,1,3,9,7,6,9,9,2,2,0,4,8,0,9,6,2,3,4,1,2,2,0,4,8,0,9,6,2,3,4,1,0,5,9,0,2,3,3,6,8,8,2,8,0,5,7,7,0,1,6,0,1,3,9,7,6,9,9,2,2,0,4,8,0,9,6,2,3,4,1,2,2,0,4,8,0,9,6,2,3,4,1,0,5,9,0,2,3,3,6,8,8,2,8,0,5,7,7,0,1,6,0,1,3,9,7,6,9,9,2,2,0,4,8,0,9,6,2,3,4,1,2,2,0,4,8,0,9,6,2,3,4,1,5,9,0};

        // Each entry is a comma-separated pair stored as text. GetGreeting returns it as is,
        // without parsing it.
        aiGreeting = new string[] { "0,6", "0,7", "1,0", "1,1", "1,3", "1,7", "1,9", "2,3", "2,5", "4,3", "4,5", "5,1", "5,2", "6,1", "6,2", "6,4", "7,0", "7,1", "7,2", "7,3", 
        "7,4", "8,0", "8,1", "8,3", "8,5", "8,6", "9,0", "9,1", "9,2", "10,0", "9,2", "9,5"};

        aiBallFired = new string[] { "0,6", "1,0", "1,5", "1,7", "1,6", "4,3", "6,1", "6,2", "6,4", "6,5", "6,6", "7,2", "7,4", "8,2", "8,4", "9,2", "9,3", "10,3", "10,6" };

    }

    public static string GetGreeting()
    {
        // Random.Range with int arguments excludes the upper bound, so with 32 entries the index
        // runs from 0 to 31.
        return aiGreeting[Random.Range(0, aiGreeting.Length)];
    }

    public static string GetRandomBallFired()
    {
        // Picks from the 19 entries. If LoadWords has not run, the array is null and indexing it
        // throws.
        return aiBallFired[Random.Range(0, aiBallFired.Length)];
    }

    public static string GetName()
    {
        // Because it loads here, the tables exist after any GetName call, even though the returned
        // name does not use them.
        LoadWords();
        // The integer Random.Range excludes 5000, so names run from Guest1000 to Guest4999.
        return "Guest" + Random.Range(1000, 5000);
    }

    public static string checkSwearing(string name)
    {
        // Only the empty string is replaced. Null passes this check and reaches name.ToLower()
        // below.
        if (name == string.Empty)
        {
            // The generated guest name then goes through the same filter as any other name.
            name = GetName();
        }
        LoadWords();
        string[] BannedList = BannedWords.BannedList;
        string[] NiceNames = BannedWords.NiceNames;
        bool found = false;
        // The loop does not stop at the first match; found only records whether any entry
        // occurred. Example: "Guest1234" lowercases to "guest1234", which contains no entry, so it
        // is returned unchanged.
        for (int i = 0; i < BannedList.Length; i++)
        {
            if (name.ToLower().Contains(BannedList[i]))
            {
                found = true;
            }
        }
        if (found == true)
        {
            // The replacement is chosen at random and has no link to the rejected name.
            string newname = NiceNames[Random.Range(0, NiceNames.Length)];
            return newname;
        }
        else
        {
            return name;
        }
    }

}
