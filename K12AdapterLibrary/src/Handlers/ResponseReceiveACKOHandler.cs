/*
 * Drives a device's binding handshake from the acknowledgements it returns, with each device
 * identified by its MAC address. Entry dispatches on the acknowledged command code, and each step
 * looks up the device's session and sends the next command through K12DeviceManager. An
 * acknowledged CSRS sends STNO when the session is unbound. An acknowledged STNO starts sending
 * one DLHZ per queued entry of NameAry, and each entry is removed when its DLHZ is acknowledged.
 * When the queue is empty BDOK is sent, and its acknowledgement marks the session bound.
 * Acknowledgements for unknown sessions or other codes are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using K12AnswerAdapter;
using K12AdapterLibrary.AnswerAdapter;

namespace K12AdapterLibrary.Handlers
{
    public class ResponseReceiveACKOHandler
    {
        public void Entry(ACKOModel model)
        {
            if (model == null)
                return;
            if (model.Cmd == (Byte)CMDCode.CSRS)
                Receive_CSRS(model);
            else if (model.Cmd == (Byte)CMDCode.STNO)
                Receive_STNO(model);
            else if (model.Cmd == (Byte)CMDCode.DLHZ)
                Receive_DLHZ(model);
            else if (model.Cmd == (Byte)CMDCode.BDOK)
                Receive_BDOK(model);
        }

        /// <summary>
        /// A bound session only triggers a resend for the device; an unbound one restarts binding
        /// by sending its student number with STNO.
        /// </summary>
        private void Receive_CSRS(ACKOModel model)
        {
            K12AnwerAdapterSession sess = K12AnwerAdapterSessionFactory.GetSession(model.MacAddress);
            if (sess != null)
            {
                if (sess.IsBind == true)//已绑定
                {
                    K12DeviceManager.Instance.RepeateSend(model.MacAddress);
                }
                else//未绑定
                {
                    BulidCmdStatus status;
                    byte[] command;

                    if (DataCache.CacheDataFactory.HasLocalAdpaterList) //下发按登录号
                        command = BulidCommond.Bulid_CMD_STNO(out status, model.MacAddress, sess.sNumber, "", sess.sNumber);
                    else                                                //下发按姓名
                        command = BulidCommond.Bulid_CMD_STNO(out status, model.MacAddress, sess.sNumber, "", sess.name);
                    // The third Send argument is true for every send in this class; in
                    // Receive_CNSG it follows IsRepeat.
                    K12DeviceManager.Instance.Send(status, command, true);
                }
            }
        }
        /// <summary>
        /// Reads the first queued entry without removing it; removal waits for its DLHZ
        /// acknowledgement, so a repeated STNO acknowledgement sends the same entry again. An empty
        /// queue skips straight to BDOK.
        /// </summary>
        private void Receive_STNO(ACKOModel model)
        {
            K12AnwerAdapterSession sess = K12AnwerAdapterSessionFactory.GetSession(model.MacAddress);
            if (sess != null)
            {
                if (sess.NameAry.Count > 0)
                {
                    var name = sess.NameAry.First();
                    BulidCmdStatus status;
                    byte[] command = BulidCommond.Bulid_CMD_DLHZ(out status, model.MacAddress, name);

                    K12DeviceManager.Instance.Send(status, command, true);
                }
                else
                {
                    BulidCmdStatus status;
                    byte[] command = BulidCommond.Bulid_CMD_BDOK(out status, model.MacAddress);

                    K12DeviceManager.Instance.Send(status, command, true);
                }
            }
        }
        private void Receive_DLHZ(ACKOModel model)
        {
            K12AnwerAdapterSession sess = K12AnwerAdapterSessionFactory.GetSession(model.MacAddress);
            if (sess != null)
            {
                // An acknowledgement whose name is no longer queued, such as a repeat, is dropped
                // so the sequence does not advance twice. With queue [X, Y]: ack X leaves [Y] and
                // sends DLHZ Y; ack Y leaves [] and sends BDOK.
                if (sess.NameAry.Contains(model.Name))
                    sess.NameAry.Remove(model.Name);
                else
                    return;

                if (sess.NameAry.Count > 0)
                {
                    var name = sess.NameAry.First();
                    BulidCmdStatus status;
                    byte[] command = BulidCommond.Bulid_CMD_DLHZ(out status, model.MacAddress, name);

                    K12DeviceManager.Instance.Send(status, command, true);
                }
                else
                {
                    BulidCmdStatus status;
                    byte[] command = BulidCommond.Bulid_CMD_BDOK(out status, model.MacAddress);

                    K12DeviceManager.Instance.Send(status, command, true);
                }
            }
        }
        /// <summary>
        /// Completes binding; a later sign-in handled by ResponseReceiveDataHandler.Receive_CNSG
        /// can clear IsBind again and restart the handshake.
        /// </summary>
        private void Receive_BDOK(ACKOModel model)
        {
            K12AnwerAdapterSession sess = K12AnwerAdapterSessionFactory.GetSession(model.MacAddress);
            if (sess != null)
            {
                sess.IsBind = true;//答题器绑定成功
            }
        }
    }
}
