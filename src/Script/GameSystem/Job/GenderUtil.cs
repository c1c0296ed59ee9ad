/*
 * Turns gender values into English labels through an extension method on BaseJob.E_Gender.
 */
namespace Script.GameSystem.Job
{
    using UnityEngine;

    internal static class GenderUtil
    {
        public static string GetText(this BaseJob.E_Gender gender){
            switch(gender){
                case BaseJob.E_Gender.Man:
                    return "Male";

                case BaseJob.E_Gender.Woman:
                    return "Female";
                // Any value other than Man or Woman gives an empty string instead of throwing.
                default:
                    return string.Empty;
            }
        }
    }
}
