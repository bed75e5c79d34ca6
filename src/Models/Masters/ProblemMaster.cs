/*
 * Keeps a fixed list of problem boards, each with an id, a level and a 64-character board string,
 * and finds one by id with a linear scan.
 */
using System.Collections.Generic;

namespace Models.Masters
{
    public class ProblemMaster
    {
        public readonly int id;
        public readonly int level;
        public readonly string hashBoard;

        public ProblemMaster(int id, int level, string hashBoard)
        {
            this.id = id;
            this.level = level;
            this.hashBoard = hashBoard;
        }

        public static List<ProblemMaster> list = new List<ProblemMaster>()
        {
            new ProblemMaster(1, 1, "0221001020122122210111221121122101112222111102112211222221221121"),
            new ProblemMaster(3, 1, "2212211212121021111111112211211112211112122221221212122222220221")
        };

        public static ProblemMaster Get(int id)
        {
            foreach(var it in list)
            {
                if (it.id == id) return it;
            }
            // Ids are matched exactly, so asking for 2 yields null because only 1 and 3 are
            // listed.
            return null;
        }
    }
}
