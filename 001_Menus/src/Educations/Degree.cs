/*
 * Tracks one player's progress in one Education and orders degrees so that finished ones come
 * first and unfinished ones follow by progress.
 */
using System;
using UnityEngine;

namespace Educations
{
    public class Degree : IComparable<Degree>
    {
        public readonly Education Education;
        public int Progress;
        public bool Finished;

        public Degree(Education education)
        {
            Education = education;
        }

        /// <summary>
        /// A finished degree compares as smaller, so an ascending sort of finished A, B at progress
        /// 3 and C at progress 5 gives A, B, C; two finished degrees compare equal, and other must
        /// not be null.
        /// </summary>
        public int CompareTo(Degree other)
        {
            if (other.Finished)
            {
                return Finished ? 0 : 1;
            }

            if (Finished)
            {
                return -1;
            }

            if (Progress > other.Progress)
            {
                return 1;
            }

            if (Progress < other.Progress)
            {
                return -1;
            }

            //otherwise they are same progression
            return 0;
        }
    }
}
