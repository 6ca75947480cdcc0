/*
 * Sends text messages to an Amazon SQS queue from Unity, picking the debug or production queue URL
 * by GameConfiguration.DebugMode. One MonoBehaviour instance survives scene loads and is reachable
 * through the static instance field. Messages sent before Start has run are buffered, then flushed
 * in order once Start has set up the SDK's Unity integration. The SQS client is built lazily from
 * anonymous credentials and the region named in SQSRegion. Every call reports success or failure
 * only through Debug logging in its async callback.
 */
#region

using System;
using System.Collections.Generic;
using Amazon;
using Amazon.Runtime;
using Amazon.SQS;
using Amazon.SQS.Model;
using UnityEngine;
using Logger = UnityEngine.Logger;

#endregion

namespace AWSSDK.Examples
{
    public class SQSExample : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so if several instances exist the last one to wake is kept here.
        /// </summary>
        public static SQSExample instance;
        
        public bool IsInitialized;
        
        public string IdentityPoolId = "";
        /// <summary>
        /// Region system name; _SQSRegion resolves it on every read, so changes made before the
        /// client is first built take effect.
        /// </summary>
        public string SQSRegion = RegionEndpoint.EUWest1.SystemName;

        public string DebugQueueURL = "https://sqs.eu-west-1.amazonaws.com/000000000000/qa-event-forwarder";
        public string ProdQueueURL = "https://sqs.eu-west-1.amazonaws.com/000000000000/prod-event-forwarder";
        
        /// <summary>
        /// Start overwrites this with DebugQueueURL or ProdQueueURL, so the initial value matters
        /// only before Start.
        /// </summary>
        private string queueUrl = "https://sqs.eu-west-1.amazonaws.com/000000000000/prod-event-forwarder";
        
        /// <summary>
        /// Stays null until a message arrives before initialization, and is set back to null after
        /// the flush.
        /// </summary>
        private List<string> _earlyMessages;
        
        private RegionEndpoint _SQSRegion
        {
            get { return RegionEndpoint.GetBySystemName(SQSRegion); }
        }

        private AWSCredentials _credentials;

        /// <summary>
        /// Created on first read and reused for the client.
        /// </summary>
        private AWSCredentials Credentials
        {
            get
            {
                if (_credentials == null)
                {
                    _credentials = new AnonymousAWSCredentials();
                }

                return _credentials;
            }
        }

        private IAmazonSQS _sqsClient;
        
        /// <summary>
        /// Built on first use; once it exists, later changes to SQSRegion no longer affect it.
        /// </summary>
        private IAmazonSQS SqsClient
        {
            get
            {
                if (_sqsClient == null)
                {
                    _sqsClient = new AmazonSQSClient(Credentials, _SQSRegion);
                }
                return _sqsClient;
            }
        }

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            // Returns at once if the flag is already true, so setup and the flush run at most
            // once.
            if (IsInitialized)
                return;

            if (GameConfiguration.DebugMode)
            {
                queueUrl = DebugQueueURL;
            }
            else
            {
                queueUrl = ProdQueueURL;
            }
        
            // The Unity attach and the UnityWebRequest HTTP setting happen before IsInitialized is
            // set, so no message reaches the client before the SDK is configured.
            UnityInitializer.AttachToGameObject(this.gameObject);
        
            AWSConfigs.HttpClient = AWSConfigs.HttpClientOption.UnityWebRequest;

            // Must be true before flushing, or SendQueuedMessages would route each message
            // straight back into the buffer.
            IsInitialized = true;
            
            SendQueuedMessages();
        }

        void DeleteQueueListener()
        {
            if (string.IsNullOrEmpty(queueUrl))
            {
                UnityEngine.Debug.Log("Queue Url is empty, make sure that the queue is created first");
                return;
            }
            // Deletes the whole queue at queueUrl, not a single message.
            SqsClient.DeleteQueueAsync(queueUrl, result => {
                    if (result.Exception == null)
                    {
                        Debug.Log("Queue Deleted");
                    }
                    else
                    {
                        Debug.LogException(result.Exception);
                    }
                }
            );
        
        }
        
        /// <summary>
        /// Before Start, buffers the message. After Start, it logs and drops the message when the
        /// queue URL or the message is empty, and otherwise sends it asynchronously.
        /// </summary>
        public void SendMessageViaAnalytics(string msg)
        {
            if (!IsInitialized)
            {
                SendAfterInitialized(msg);
                return;
            }
            
            if (string.IsNullOrEmpty(queueUrl))
            {
                UnityEngine.Debug.Log("Queue Url is empty, make sure that the queue is created first");
                return;
            }

            if (string.IsNullOrEmpty(msg))
            {
                UnityEngine.Debug.Log("No Message to send");
                return;
            }
            SqsClient.SendMessageAsync(queueUrl, msg, result => {
                    if (result.Exception == null)
                    {
                        Debug.Log("Message Sent");
                    }
                    else
                    {
                        Debug.LogException(result.Exception);
                    }
                }
            );
        }

        /// <summary>
        /// Appends in arrival order and keeps duplicates.
        /// </summary>
        void SendAfterInitialized(string msg)
        {
            if (_earlyMessages == null)
            {
                _earlyMessages = new List<string>();
            }
            
            _earlyMessages.Add(msg);
        }

        void SendQueuedMessages()
        {
            if (_earlyMessages == null)
                return;

            for (int i = 0; i < _earlyMessages.Count; i++)
            {
                SendMessageViaAnalytics(_earlyMessages[i]);
            }

            // Cleared after the loop so that each buffered message is sent once.
            _earlyMessages = null;
        }
        
        /// <summary>
        /// Logs the id and body of each received message; nothing is deleted from the queue.
        /// </summary>
        void RetrieveMessageListener()
        {
            if (String.IsNullOrEmpty(queueUrl))
            {
                Debug.Log("Queue Url is empty, make sure that the queue is created first");
                return;
            }

            SqsClient.ReceiveMessageAsync(queueUrl, result => {
                    if (result.Exception == null)
                    {
                        result.Response.Messages.ForEach(m =>
                        {
                            Debug.Log("Message Id  = " + m.MessageId);
                            Debug.Log("Mesage = " + m.Body); 
                        });
                    }
                    else
                    {
                        Debug.LogException(result.Exception);
                    }
                }
            );
        }
    }
}
