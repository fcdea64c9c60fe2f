/*
 * Reads a cube-mode level score from remote config when the handler is initialised and exposes it
 * through CubeModeLevelScore.
 */
using Proyecto26;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class CreditRCLevelScoreHandler : CreditRCHandler
    {
        // level_score number key
        private string m_LevelScoreKey = "cube_score";

        // level_score value
        private int m_CubeModeLevelScore;
        /// <summary>
        /// Stays 0 until a fetch succeeds, and keeps its last value when a later fetch fails or
        /// returns an empty value.
        /// </summary>
        public int CubeModeLevelScore { get { return m_CubeModeLevelScore; } }

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchCubeLevelScore(channelId);
        }

        void FetchCubeLevelScore(string channelId = "all")
        {
            // The request runs asynchronously, so Init returns before the score is set. Only a 200
            // status with no error, a success flag and a non-empty value updates it; int.Parse
            // throws on non-numeric text, and failures are only logged.
            RestClient.Request(TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get(m_LevelScoreKey, channelId)).Then(response =>
            {
                if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error)){
                    RemoteConfResponse confResponse = LitJson.JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                    if (confResponse != null && confResponse.success){
                        if(!string.IsNullOrEmpty(confResponse.data.v)){
                            m_CubeModeLevelScore = int.Parse(confResponse.data.v);
                        }
                    }
                }
                else {
                    Debug.LogError(response.StatusCode + " >>> " + response.Error);
                }
            }, reject =>
            {
                Debug.LogError(reject.Message);
            }).Catch(e=> {
                Debug.LogError(GetType().Name + " remote conf :" + e.Message);
            });
        }
    }
}
