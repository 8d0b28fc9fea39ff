/*
 * Orders player views for a ranking: higher score first, ties broken by the higher perfect count,
 * then by user_name in descending string order.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class ComparePlayerWithScore : IComparer<ServerPlayerView> {

    public int Compare(ServerPlayerView a, ServerPlayerView b) {

        // If either view is null, the pair counts as equal. Example: scores 900 and 800 return -1,
        // which puts a first.
        if (a != null && b != null) {

            if (a.score > b.score)
                return -1;
            else if (a.score < b.score)
                return 1;
            else {
                if (a.perfect > b.perfect)
                    return -1;
                else if (a.perfect < b.perfect)
                    return 1;
                else {
                    if (a.user_name.CompareTo(b.user_name) > 0)
                        return -1;
                    else if (a.user_name.CompareTo(b.user_name) < 0)
                        return 1;
                    else
                        return 0;
                }
            }
        }

        return 0;


    }
}
