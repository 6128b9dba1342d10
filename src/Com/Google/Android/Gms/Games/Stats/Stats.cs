/*
 * Interface with one call, loadPlayerStats, which takes a GoogleApiClient and a bool and returns a
 * pending result of the stats load; the using aliases shorten those type names.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
    using GoogleApiClient = Com.Google.Android.Gms.Common.Api.GoogleApiClient;

    using PendingResult = Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject>;

    public interface Stats
    {
        PendingResult loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
}
