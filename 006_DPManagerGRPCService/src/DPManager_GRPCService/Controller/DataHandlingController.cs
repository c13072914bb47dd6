/*
 * Serves two HTTP endpoints that move file data outside the gRPC channel. Both endpoints first
 * take the session id from the bearer token and check it against the shared DPManagerSession, so a
 * token from an earlier session is refused. Download parses a protobuf message from the request
 * body, reads the stated number of bytes from the start of a memory-mapped file and returns them
 * as a file. SendData takes one chunk of a file from a multipart section, checks it against the
 * Content-Range header, and passes it with its offset and total length to
 * DPManagerSession.ProcessData, which assembles the chunks and acknowledges the last one.
 */
using DPManager_GRPCService.Model;
using Google.Protobuf;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Evvovik.DataProcessing.DPManagerService;
using System;
using System.IO;
using System.IO.Pipelines;
using System.IO.MemoryMappedFiles;
using System.Net;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DPManager_GRPCService.Controller
{
    [ApiController] 
    public class DataHandlingController : ControllerBase
    {
        private readonly ILogger<DataHandlingController> _logger;
        /// <summary>
        /// Shared session state; SessionValid compares against the id of the most recently opened
        /// session.
        /// </summary>
        private readonly DPManagerSession _dpManagerSession;

        public DataHandlingController(ILogger<DataHandlingController> logger,
            DPManagerSession dpManagerSession)
        {
            _logger = logger;
            _dpManagerSession = dpManagerSession;
        }

        [HttpGet("Download")]       
        [ProducesResponseType(typeof(FileContentResult), 200)]    
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        [Authorize("RecoXUser")]
        public async Task<ActionResult> Download()
        {
            if (!Request.Headers.ContainsKey("Authorization"))
            {
                return Unauthorized();
            }  
        
            // Stripping the "Bearer " prefix leaves the raw JWT; the session id comes from its
            // userdata claim, and an empty result means the claim was absent.
            var session = TokenProvider.GetSessionFromToken(Request.Headers["Authorization"].ToString().Replace("Bearer ", ""));
            if (string.IsNullOrEmpty(session) || !_dpManagerSession.SessionValid(session))
            {
                return NotFound();
            }
            // The body is read with a single ReadAsync, so the whole protobuf message has to be in
            // the first buffer returned; AdvanceTo then marks all of it consumed.
            var result = await Request.BodyReader.ReadAsync();

            var message = MMF_Message.Parser.ParseFrom(result.Buffer);
            Request.BodyReader.AdvanceTo(result.Buffer.End);
            // Example: a name of "Scan.TIF" gives ".TIF", then "tif" once the dot is removed and
            // the case lowered, which selects image/tiff; a name without an extension gives an
            // empty string and falls to application/octet-stream.
            var ext = Path.GetExtension(message.FileInfo.Name).Replace(".", "").ToLowerInvariant();
            
			string mimeType;
			switch (ext)
			{
				case"tif":mimeType = "image/tiff";break;
				case"xml":mimeType = "text/xml";break;
				case"txt":
                case"log": mimeType = "text/plain"; break;
				default: mimeType = "application/octet-stream";		break;
			}
            
            // Size has to fit in an int because it sizes a byte array and is cast for ReadAsync;
            // negative sizes are refused as well.
            if (message.FileInfo.Size < 0 || message.FileInfo.Size > int.MaxValue)
            {
                return BadRequest();
            }

            byte[] fileData;
            // The mapped file is opened read-only at the path derived from the message's MMFId and
            // has to exist already, since FileMode.Open does not create it.
            using (var mmf = MemoryMappedFile.CreateFromFile(Evvovik.DataProcessing.DPManagerServer.ServerStatics.GetMMFPath(message.MMFId), FileMode.Open, null, 0, MemoryMappedFileAccess.Read))
            {
                long pos = 0;
                // The view starts at offset zero, so FileInfo.Size bytes are taken from the
                // beginning of the mapped file.
                using (var viewStream = mmf.CreateViewStream(pos, message.FileInfo.Size, MemoryMappedFileAccess.Read))
                {
                    fileData = new byte[message.FileInfo.Size];
                    await viewStream.ReadAsync(fileData, (int)pos, (int)message.FileInfo.Size);
                }
            }

            // The final true enables range processing, so clients can request parts of the
            // returned bytes.
            return File(fileData, mimeType, message.FileInfo.Name, true);
        }

        
        [HttpPost("SendData")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400)]
        [ProducesResponseType(404)]
        [Authorize("RecoXUser")]
        public async Task<ActionResult> SendData()
        {
            if (!Request.Headers.ContainsKey("Authorization"))
            {
                return NotFound();
            }
            var session = TokenProvider.GetSessionFromToken(Request.Headers["Authorization"].ToString().Replace("Bearer ", ""));
            if (string.IsNullOrEmpty(session) || !_dpManagerSession.SessionValid(session))
            {
                return NotFound();
            }
            var boundary = Request.GetMultipartBoundary();
            // Id names the data set; chunks with the same Id are assembled together by
            // DPManagerSession.
            var dataId = (string)Request.Headers["Id"];            
            // The parse result is discarded, so an unknown FileType header leaves fileType at the
            // enum's default value.
            _ = Enum.TryParse((string)Request.Headers["FileType"], out ProtoFileType fileType);

            // When the standard parser rejects the header, a looser pattern accepts a bare
            // "from-to/length" form without a unit, under the same ordering checks.
            if (!ContentRangeHeaderValue.TryParse((string)Request.Headers["Content-Range"],out var contentRange))
            {
                var header = Request.Headers["Content-Range"];
                var m = Regex.Match(header, @"(?<From>\d*)-(?<To>\d*)/(?<Length>\d*)$");
                if (!m.Success
                    || !int.TryParse(m.Groups["From"].Value, out var from)
                    || !int.TryParse(m.Groups["To"].Value, out var to)
                    || !int.TryParse(m.Groups["Length"].Value, out var length)
                    || from < 0 || to < from || length < to)
                {
                    return BadRequest();
                }
                contentRange = new ContentRangeHeaderValue(from, to, length);
            }
            // From, To and Length all have to be present and ordered 0 <= From <= To <= Length.
            if (!contentRange.From.HasValue || !contentRange.To.HasValue || !contentRange.Length.HasValue
                || contentRange.From.Value < 0
                || contentRange.To.Value < contentRange.From.Value
                || contentRange.To.Value > contentRange.Length.Value)
            {
                return BadRequest();
            }
            // To is treated as an exclusive end: "0-1024/4096" is a 1024-byte chunk at offset 0 of
            // a 4096-byte file, and the last chunk of that file would be "3072-4096/4096".
            var chunkLength = contentRange.To.Value - contentRange.From.Value;
            // A chunk longer than the whole request body cannot be present, so it is refused
            // before the buffer is allocated.
            if (chunkLength > int.MaxValue
                || (Request.ContentLength.HasValue && chunkLength > Request.ContentLength.Value))
            {
                return BadRequest();
            }
            var buffer = new byte[chunkLength];


            // Sections without a Content-Disposition header, or not of type form-data, are
            // skipped; a form-data section named File supplies the chunk, and any other name ends
            // the request with 400.
            var reader = new MultipartReader(boundary, Request.Body);
            var section = await reader.ReadNextSectionAsync();
            while (section != null)
            {
                var hasContentDispositionHeader = System.Net.Http.Headers.ContentDispositionHeaderValue.TryParse(
                   section.ContentDisposition, out var contentDispositionHeader);

                if (hasContentDispositionHeader)
                {
                    if (contentDispositionHeader.DispositionType.Equals("form-data"))
                    {
                        var name =  contentDispositionHeader.Name.ToString();
                        switch (name)
                        {
                            case "File":
                                using (var ms = new MemoryStream())
                                {
                                    await section.Body.CopyToAsync(ms);
                                    // The section has to hold exactly the length announced by
                                    // Content-Range; if several File sections arrive, the last one
                                    // is kept.
                                    if (ms.Length != chunkLength)
                                    {
                                        return BadRequest();
                                    }
                                    buffer = ms.ToArray();
                                }
                                break;
                            default:
                                return BadRequest();
                        }
                    }
                }

                // Drain any remaining section body that hasn't been consumed and
                // read the headers for the next section.
                try
                {
                    section = await reader.ReadNextSectionAsync();
                }
                catch
                {
                    // A read error ends the loop, and the chunk received so far is processed.
                    section = null;
                }
            }

            // From becomes the write offset and Length the total size; ProcessData acknowledges
            // the data set once From plus the chunk length reaches Length.
            var response = await _dpManagerSession.ProcessData(dataId, fileType , buffer, (long)contentRange.From, (long)contentRange.Length);
            return Ok(response);
        }

    }
}
