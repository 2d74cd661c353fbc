/*
 * Wraps the service calls that attach, group, approve, read, upload and move documents. Each
 * method opens a call buffer with a fixed method Guid, writes its arguments in a set order, and
 * sends it. It then returns the service's ErrorCodes or unpacks the reply into Document objects,
 * RowIds or the passed Document. Envelope and status calls each go through one private helper that
 * fixes an operation or folder byte. The hand-written continuations turn a faulted call into
 * `_LastError = ErrorCodes.Exception`.
 */
using Torlatec.DataModel;
using Torlatec.Common;
using System;
using ZenmeTor.Service;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace ZenmeTor.GeneralLedger
{
    public class DocumentAPI : BaseAPI
    {
        public DocumentAPI(Session session, Company CompanyEntity) : base(session, CompanyEntity) { }
        public DocumentAPI(BaseAPI api) : base(api) { }

        /// <summary>
        /// Links the document to the creditor account held on the document itself, sending the
        /// fixed type byte 2 and a zero byte where the other overloads put the order RowId.
        /// </summary>
        public Task<ErrorCodes> CreateAttachment(Document doc, bool DeleteDocument)
        {
            CheckCompany(doc);
            var arr = InitCall(new Guid("599b0268-7579-4d7d-9e22-79f586b297a4"));
            StreamingManager.writeNum(doc.RowId, arr);
            Streaming.writeString(doc._CreditorAccount, arr);
            arr.write(DeleteDocument);
            arr.write((byte)2);
            arr.writeByte0();
            return CallErrorCode(arr);
        }

        /// <summary>
        /// Links the document to one order: the order's account, its type and its RowId are sent.
        /// As in the key overload, an order of type 3 (an offer) is sent as 1.
        /// </summary>
        public Task<ErrorCodes> CreateAttachment(Document doc, DCOrder ForOrder, bool DeleteDocument)
        {
            CheckCompany(doc);
            var arr = InitCall(new Guid("599b0268-7579-4d7d-9e22-79f586b297a4"));
            arr.writeNum(doc.RowId);
            arr.write(ForOrder._DCAccount);
            arr.write(DeleteDocument);
            arr.write((byte)(ForOrder.__DCType() == 3 ? 1 : ForOrder.__DCType()));
            arr.writeNum(ForOrder.RowId);
            return CallErrorCode(arr);
        }

        /// <summary>
        /// Links the document to a debtor or creditor account: the account number and that
        /// account's own DC type are sent, with a zero byte in the order position.
        /// </summary>
        public Task<ErrorCodes> CreateAttachment(Document doc, DCAccount ForAccount, bool DeleteDocument)
        {
            CheckCompany(doc);
            var arr = InitCall(new Guid("599b0268-7579-4d7d-9e22-79f586b297a4"));
            arr.writeNum(doc.RowId);
            arr.write(ForAccount._Account);
            arr.write(DeleteDocument);
            arr.write(ForAccount.__DCType());
            arr.writeByte0();
            return CallErrorCode(arr);
        }

        /// <summary>
        /// Works out the type byte from the runtime type of Key: GLAccount 0, Project 3, DCOrder
        /// its DC type with its account and RowId, DCAccount its DC type, anything else 0. Unlike
        /// the other overloads it does not call CheckCompany on the document.
        /// </summary>
        public Task<ErrorCodes> CreateAttachment(Document doc, IdKey Key, bool DeleteDocument)
        {
            var arr = InitCall(new Guid("599b0268-7579-4d7d-9e22-79f586b297a4"));
            int type, order = 0;
            // The key string is the account sent, unless the key is an order, whose own account
            // replaces it.
            var acc = Key.KeyStr;
            if (Key is GLAccount)
                type = 0;
            else if (Key is Torlatec.DataModel.Project)
                type = 3;
            else if (Key is DCOrder)
            {
                var x = Key as DCOrder;
                acc = x._DCAccount;
                order = x.RowId;
                type = x.__DCType();
                if (type == 3)
                    type = 1;
            }
            else if (Key is DCAccount)
                type = ((DCAccount)Key).__DCType();
            else
                type = 0;
            arr.writeNum(doc.RowId);
            arr.write(acc);
            arr.write(DeleteDocument);
            arr.write((byte)type);
            // order stays 0 for every key that is not a DCOrder.
            arr.writeNum(order);
            return CallErrorCode(arr);
        }

        /// <summary>
        /// Returns the docs in an Envelope. done by selecting child's from Doc.RowId
        /// </summary>
        public Task<Document[]> GetEnvelopeContent(Document folder, bool LoadData)
        {
            CheckCompany(folder);
            var arr = InitCall(new Guid("1af56976-74f0-4e92-bc68-b12722bbdc8b"));
            arr.writeNum(folder.RowId);
            arr.write(LoadData);
            // A faulted call completes the returned task with null and leaves ErrorCodes.Exception
            // in _LastError, rather than faulting the task.
            var result = new TaskCompletionSource<Document[]>(TaskCreationOptions.None);
            var t = Call(arr);
            t.ContinueWith(tsk =>
            {
                if (tsk.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    result.TrySetResult(null);
                }
                else
                    result.TrySetResult((Document[])(UnpackCompression(folder, tsk.Result, null, false)));
            }, TaskContinuationOptions.None);
            return result.Task;
        }

        /// <summary>
        /// Returns the RowId of Documents that are linked to journal lines.
        /// This is on Document(Table) but not documents (Control) because it does not use the 
        /// virtual methods for saving on Storage.
        /// </summary>
        public Task<List<int>> DocumentsInJournals()
        {
            var result = new TaskCompletionSource<List<int>>(TaskCreationOptions.None);
            var arr = InitCall(new Guid("120c78e7-2e72-3683-9faa-a2d5114aad83"));
            var t = Call(arr);
            t.ContinueWith(tsk =>
            {
                if (tsk.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    result.TrySetResult(null);
                }
                else
                {
                    List<int> lst;
                    // If unpack yields null the task completes with null, not with an empty list.
                    var arrUp = unpack(tsk.Result);
                    if (arrUp != null)
                    {
                        var reader = StreamingManagerReuse.Create(CompanyId, 0, arrUp);
                        lst = new List<int>();
                        int val;
                        // The reply is a zero-terminated run of RowIds, so reading stops at the
                        // first 0. For example the stream 5, 9, 0 gives [5, 9], and a RowId of 0
                        // can never be returned.
                        while ((val = (int)reader.readNum()) != 0)
                            lst.Add(val);
                        reader.Release();
                    }
                    else
                        lst = null;
                    result.TrySetResult(lst);
                }
            }, TaskContinuationOptions.None);
            return result.Task;
        }

        /// <summary>
        /// Creates an envelope and adds the documents 
        /// </summary>
        public Task<ErrorCodes> CreateEnvelope(Document Envelope, IEnumerable<Document> documents)
        {
            return ToEnvelope(Envelope, documents, 1);
        }

        public Task<ErrorCodes> DeleteEnvelope(Document Envelope)
        {
            // Delete passes no documents, so ToEnvelope writes the fixed empty-list values instead
            // of a serialized list.
            return ToEnvelope(Envelope, null, 2);
        }
        /// <summary>
        /// Appends one ore more document to an Envelope
        /// </summary>
        public Task<ErrorCodes> AppendToEnvelope(Document Envelope, IEnumerable<Document> documents)
        {
            return ToEnvelope(Envelope, documents, 3);
        }

        public Task<ErrorCodes> RemoveFromEnvelope(Document Envelope, IEnumerable<Document> documents)
        {
            return ToEnvelope(Envelope, documents, 4);
        }

        /// <summary>
        /// Shared body of the four envelope calls; the operation byte is 1 create, 2 delete, 3
        /// append, 4 remove. Every operation but create first checks the envelope's company and
        /// that it is flagged as an envelope, throwing TorlatecException before anything is sent.
        /// </summary>
        private Task<ErrorCodes> ToEnvelope(Document Envelope, IEnumerable<Document> documents, byte operation)
        {
            // Create skips both checks, so a Document not yet flagged as an envelope can be passed
            // in.
            if (operation != 1)
            {
                CheckCompany(Envelope);
                if (Envelope._Envelope == false)
                    throw new TorlatecException("Document is not an Envelope");
            }
            var arr = InitCall(new Guid("1082eadb-6ea9-44b7-8695-a3ab290922bb"));
            arr.write(operation);
            arr.writeNum(Envelope.RowId);
            if (documents != null)
            {
                // documents is enumerated twice, once by Count for the list capacity and once in
                // the loop.
                int count = documents.Count();
                var lst = new List<DocumentEnvelope>(count);
                foreach (var doc in documents)
                {
                    // One envelope among the documents throws, and since the call is made only
                    // after the loop, nothing is sent.
                    if (doc._Envelope)
                        throw new TorlatecException("Cannot have Envelope in Envelope");
                    CheckCompany(doc);
                    var de = new DocumentEnvelope(doc);
                    lst.Add(de);
                }
                arr.ToStream(lst, false);
            }
            else
            {
                // With documents null, three fixed values go where the list would be: 0, a zero
                // byte and true.
                arr.write(0); // no docs
                arr.writeByte0();
                arr.write(true);
            }
            // Only create sends the envelope's text and content byte, and they follow the document
            // list.
            if (operation == 1)
            {
                arr.write(Envelope._Text);
                arr.write((byte)Envelope._Content);
            }
            var result = new TaskCompletionSource<ErrorCodes>(TaskCreationOptions.None);
            var t = Call(arr);
            t.ContinueWith(tsk =>
            {
                if (tsk.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    // Unlike GetEnvelopeContent, a faulted call faults the returned task with the
                    // exception instead of completing with null.
                    result.TrySetException(tsk.Exception);
                }
                else
                {
                    ErrorCodes err;
                    var mem = unpack(tsk.Result);
                    if (mem != null)
                    {
                        var reader = StreamingManagerReuse.Create(CompanyId, 0, mem);
                        // On a reply payload Envelope is overwritten from the service's data, so
                        // the caller's object reflects the server side after the operation.
                        reader.ToObject(Envelope);
                        reader.Release();
                        err = ErrorCodes.Succes;
                    }
                    else
                        err = _LastError;
                    result.TrySetResult(err);
                }
            }, TaskContinuationOptions.None);
            return result.Task;
        }

        /// <summary>
        /// Reads the document with the given key into Doc
        /// </summary>
        public Task<ErrorCodes> ReadDocument(Document Doc, Guid Key)
        {
            // Opened through the session with company 0 and sent only the key's 16 raw bytes, so
            // the lookup is by Guid alone with no company check; the reader below is likewise
            // created with company 0.
            var arr = session.InitCall(new Guid("66371555-6eb9-4652-8494-ec7d640761df"), 0, Version);
            arr.write(Key.ToByteArray(), 0, 16);
            var returnTask = new TaskCompletionSource<ErrorCodes>(TaskCreationOptions.None);
            var t = Call(arr);
            t.ContinueWith(tskR =>
            {
                if (tskR.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    returnTask.TrySetException(tskR.Exception);
                }
                else
                {
                    ErrorCodes err;
                    var mem = unpack(tskR.Result);
                    if (mem != null)
                    {
                        var reader = StreamingManagerReuse.Create(0, 0, mem);
                        reader.ToObject(Doc);
                        reader.Release();
                        err = ErrorCodes.Succes;
                    }
                    else
                        err = _LastError;

                    returnTask.TrySetResult(err);
                }
            }, TaskContinuationOptions.None);
            return returnTask.Task;
        }

        /// <summary>
        /// Folder selects the status: 2 approve, 3 reject, 4 wait. A null ApproveFor writes a null
        /// employee number.
        /// </summary>
        private Task<ErrorCodes> DocumentSetStatus(Document Doc, Employee ApproveFor, byte Folder, string Note)
        {
            CheckCompany(Doc);
            var arr = InitCall(new Guid("77b0701f-5960-418c-a5b6-15098c5fcedf"));
            arr.writeNum(Doc.RowId);
            arr.write(ApproveFor?._Number);
            arr.write(Folder);
            arr.write(Note);
            return CallErrorCode(arr);
        }
        /// <summary>
        /// If ApprovedFor is used then it will only be approved by this person else anyone can approve
        /// </summary>
        public Task<ErrorCodes> DocumentSetApprove(Document Doc, string Note, Employee ApproveFor = null)
        {
            return DocumentSetStatus(Doc, ApproveFor, 2, Note);
        }
        public Task<ErrorCodes> DocumentSetReject(Document Doc, string Note, Employee ApproveFor = null)
        {
            return DocumentSetStatus(Doc, ApproveFor, 3, Note);
        }
        public Task<ErrorCodes> DocumentSetWait(Document Doc, string Note, Employee ApproveFor = null)
        {
            return DocumentSetStatus(Doc, ApproveFor, 4, Note);
        }

        /// <summary>
        /// Same folder codes as the RowId variant, but the layout is folder, note, then the 16 key
        /// bytes, opened through the session with company 0 and no company check.
        /// </summary>
        private Task<ErrorCodes> DocumentSetStatus(Guid Key, byte Folder, string Note)
        {
            var arr = session.InitCall(new Guid("2c93f649-4e7a-43ac-b14e-aae5d8854a15"), 0, Version);
            arr.write(Folder);
            arr.write(Note);
            arr.write(Key.ToByteArray(), 0, 16);
            return CallErrorCode(arr);
        }
        public Task<ErrorCodes> DocumentSetApprove(Guid Key, string Note)
        {
            return DocumentSetStatus(Key, 2, Note);
        }
        public Task<ErrorCodes> DocumentSetReject(Guid Key, string Note)
        {
            return DocumentSetStatus(Key, 3, Note);
        }
        public Task<ErrorCodes> DocumentSetWait(Guid Key, string Note)
        {
            return DocumentSetStatus(Key, 4, Note);
        }

        /// <summary>
        /// SelectType is not written to the request; it is only passed to UnpackCompression with
        /// the reply. A faulted call completes with null.
        /// </summary>
        public Task<Document[]> DocumentsForApproval(Document SelectType, Employee ApproveFor = null)
        {
            var arr = InitCall(new Guid("3324d602-48f1-4b82-91a8-ea701bd42ec0"));
            arr.write(ApproveFor?._Number);
            var result = new TaskCompletionSource<Document[]>(TaskCreationOptions.None);
            var t = Call(arr);
            t.ContinueWith(arTsk =>
            {
                if (arTsk.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    result.TrySetResult(null);
                }
                else
                    result.TrySetResult((Document[])UnpackCompression(SelectType, arTsk.Result, null, false));
            }, TaskContinuationOptions.None);
            return result.Task;
        }
        public Task<ErrorCodes> SendEmail2Approver(Document Doc, string Approver, string Note)
        {
            CheckCompany(Doc);
            var arr = InitCall(new Guid("3a92c127-4bd5-7f54-bf9f-ffb3db60e01c"));
            arr.writeNum(Doc.RowId);
            arr.write(Approver);
            arr.write(Note);
            return CallErrorCode(arr);
        }
        public Task<ErrorCodes> ChangeApprover(Document Doc, string NewApprover, string UserMessage)
        {
            CheckCompany(Doc);
            var arr = InitCall(new Guid("76ac7d66-5f2d-44c0-a8d4-66b4f280a907"));
            arr.writeNum(Doc.RowId);
            arr.write(NewApprover);
            arr.write(Doc._Text); // Subject
            arr.write(UserMessage);
            return CallErrorCode(arr);
        }

        public Task<ErrorCodes> DocumentUpload(Document Doc, string ScanEmail, string Employee = null)
        {
            // NoCompression is set on this API instance and not reset here, so later calls through
            // the same instance also run with it set.
            NoCompression = true;
            // Opened with company 0; the whole Doc is streamed after the scan address and
            // employee.
            var arr = session.InitCall(new Guid("78c17a79-064b-4840-992e-67ae58efb5f4"), 0, Version);
            arr.write(ScanEmail);
            arr.write(Employee);
            arr.ToStream(Doc);
            return CallErrorCode(arr);
        }
        public Task<ErrorCodes> DocumentMove(Document Doc, Company ToCompany)
        {
            CheckCompany(Doc);
            var arr = InitCall(new Guid("c4347425-27cd-4546-acdc-270da4dbec1b"));
            arr.writeNum(Doc.RowId);
            // The file extension travels as a single byte next to the target company's RowId.
            arr.write((byte)Doc._Fileextension);
            arr.writeNum(ToCompany.RowId);
            return CallErrorCode(arr);
        }
    }
}
