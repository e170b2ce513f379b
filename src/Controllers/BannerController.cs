/*
 * Manages the banner list behind an Authorize attribute, so every action needs an authenticated
 * caller. A CSV upload replaces the whole table with one banner per data row, a photo upload
 * stores an image under Documenti/banner/{id} and points that banner's Url at it, a listing
 * returns every URL, and a delete removes a row and, when its Url resolves inside the banner
 * folder, the file too. Each action uses the controller's own context and returns a ResponseDTO,
 * turning caught exceptions into error codes after logging them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Net.Http.Headers;
using mitch.Converters;
using mitch.DTO;
using mitch.DTO.User;
using mitch.Utility;
using Mitch.DTO.Banner;
using Mitch.Models;
using MySql.Data.Types;
using Newtonsoft.Json;
using System.Web.Http.Cors;
using Microsoft.AspNetCore.SignalR;
using Mitch.Hub;



namespace Mitch.Controllers
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    public class BannerController : ControllerBase
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private readonly mitchdbContext Database;
        public BannerController()
        {
            this.Database = new mitchdbContext();
        }

        [System.Web.Http.Cors.EnableCors("*", "*", "*")]
        [ActionName("getAll")]
        public ResponseDTO<object> GET()
        {
            log.Info("BannerController - GET - START");
            // Only url is copied into each DTO; id and priority keep their default 0 in this
            // listing.
            List<BannerDTO> banners = new List<BannerDTO>();

            try
            {

                var bannerList = Database.Banner.ToList();

                if(bannerList != null)
                {
                    foreach(var banner in bannerList)
                    {
                        BannerDTO bDTO = new BannerDTO(){
                            url = banner.Url
                        };
                        banners.Add(bDTO);
                    }
                }

                log.Info("BannerController - GET - END");
                return new ResponseDTO<Object>(banners);
            }
            catch (Exception e)

            {
                log.Error(e);
                // DbUpdateException maps to ERR_GENERIC; every other exception maps to ERR_INNER.
                if(e is DbUpdateException)
                { 
                    // controllo eccezioni legate al database
                    return new ResponseDTO<Object>(ExitValue.ERR_GENERIC_CODE, ExitValue.ERR_GENERIC_DESC);

                }
                else
                    return new ResponseDTO<Object>(ExitValue.ERR_INNER_CODE, ExitValue.ERR_INNER_DESC);

            }
        }

        [System.Web.Http.Cors.EnableCors("*", "*", "*")]
        [ActionName("uploadBanner")]
        public async Task<ResponseDTO<Object>> POSTUploadBannerAsync()
        { 
            log.Info("BannerController - POSTUpload - START");

            // Relative to the process working directory; the folder is created before the try
            // block, so a failure here is not converted into an error response.
            string folderFilePath = "ImportCSV/";
            System.IO.Directory.CreateDirectory(folderFilePath);
            var streamProvider = new MultipartFormDataStreamProvider(folderFilePath);

            try
            {
                IFormFileCollection files = Request.Form.Files;

                string fullFileName = "";

                // Every uploaded file is written to the same bannerImport.csv, so with several
                // files only the last one's content is read.
                foreach (var file in files)
                {
                    fullFileName = System.IO.Path.Combine(folderFilePath, "bannerImport.csv");
                    System.IO.File.Delete(fullFileName);
                    using (var stream = new FileStream(fullFileName, FileMode.Create))
                    {
                        await file.CopyToAsync(stream);
                    }
                }

                // With no uploaded file fullFileName is still empty, the StreamReader constructor
                // throws, and the action answers ERR_INNER.
                using (StreamReader sr = new StreamReader(fullFileName))
                {
                    List<Banner> banners = new List<Banner>();

                    // The first line is treated as a header and never turned into a banner.
                    bool first = true;

                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        string[] values = line.Split(';');

                        if (!first)
                        {
                            // Only the first semicolon-separated column is used; for example
                            // "img.png;x" yields Url "img.png" and further columns are ignored.
                            string url = values[0];

                            // Existing rows are marked for removal on every data row, so the old
                            // list is deleted only when the file has at least one row after the
                            // header; a header-only file leaves the table unchanged.
                            List<Banner> oldBanner = Database.Banner.ToList();
                            if(oldBanner != null)
                            {
                                Database.Banner.RemoveRange(oldBanner);
                            }

                            // Priority is not taken from the CSV; CreateDate is the local server
                            // time.
                            Banner banner = new Banner() { Url = url, CreateDate = DateTime.Now };
                            banners.Add(banner);
                        }
                        first = false;
                    }

                    // The first save commits the deletions and the new banners are added and saved
                    // afterwards, so if the second save fails the table is left without banners.
                    Database.SaveChanges();

                    foreach(var banner in banners)
                    {
                        Database.Banner.Add(banner);
                    }
                    
                    Database.SaveChanges();

                }

                return new ResponseDTO<object>();
            }
            catch (Exception e)
            {
                log.Error(e);
                return new ResponseDTO<object>(ExitValue.ERR_INNER_CODE, ExitValue.ERR_INNER_DESC);
            }
            
        }


        [System.Web.Http.Cors.EnableCors("*", "*", "*")]
        [ActionName("uploadfoto")]
        public async Task<ResponseDTO<object>> POSTUploadPhoto(long id_banner)
        {
            log.Info("BannerController - POSTUploadPhoto - START");

            // The lookup runs before the try block, so a database error here is not converted to
            // ERR_INNER.
            Banner banner = Database.Banner.Find(id_banner);
            if (banner == null)
            {
                return new ResponseDTO<Object>(ExitValue.ERR_NOTFOUND_CODE, ExitValue.ERR_NOTFOUND_DESC);
            }

            string filename = "";

            //create banner directory if not exists
            string folderName = "banner/" + id_banner.ToString();
            string folderFilePath = "";

            folderFilePath = System.IO.Path.Combine("Documenti/", folderName);
            System.IO.Directory.CreateDirectory(folderFilePath);
            try
            {
                string path_base = "";
                string path_second = "";
                string name = "";

                // Read once, so every file in one request gets the same timestamp name; with equal
                // extensions later files overwrite earlier ones and Url ends at the last. The
                // parts are joined without zero padding, so month 1 day 12 and month 11 day 2 both
                // give "112".
                System.DateTime Current = System.DateTime.Now;

                IFormFileCollection files = Request.Form.Files;

                foreach (var file in files)
                {
                    // Empty files are skipped; if none is sent or all are empty, the banner is
                    // returned unchanged.
                    if (file.Length > 0)
                    {
                        name = file.FileName.Replace("\"", string.Empty);
                        path_second = Path.Combine(folderFilePath, name);



                        //create photo name with time... and save in static folder
                        filename = Current.Year.ToString() + Current.Month + Current.Day + "_" + Current.Hour + Current.Minute + Current.Second + Path.GetExtension(name);
                        path_base = Path.Combine(folderFilePath, filename);

                        using (var stream = new FileStream(path_base, FileMode.Create))
                        {
                            await file.CopyToAsync(stream);
                        }

                        // The stored Url is a relative path under Documenti/, the same form DELETE
                        // later resolves with GetFullPath.
                        string link = "Documenti/" + folderName + "/" + filename;
                        banner.Url = link;
                        banner.EditDate = DateTime.Now;
                        
                        // Saved per file, so the banner keeps the last successfully written file
                        // even if a later one fails.
                        Database.SaveChanges();

                        
                    }
                }

                // Priority passes through an sbyte before filling the int property, so a stored
                // value outside -128..127 throws and ends as ERR_INNER.
                BannerDTO bDTO = new BannerDTO()
                {
                    id = banner.Id,
                    url = banner.Url,
                    priority = System.Convert.ToSByte(banner.Priority),
                };

                log.Info("BannerController - POSTUploadPhoto - END"); 
                return new ResponseDTO<Object>(bDTO);



            }
            catch (Exception e)
            {
                log.Error(e);
                return new ResponseDTO<Object>(ExitValue.ERR_INNER_CODE, ExitValue.ERR_INNER_DESC);
            }
        }


        [System.Web.Http.Cors.EnableCors("*", "*", "*")]
        [ActionName("delete")]
        public ResponseDTO<object> DELETE(long id)
        {
            log.Info("BannerController - DELETE - START - id: " + id);
            ResponseDTO<Object> errCodes = new ResponseDTO<object>();

            try
            {
                Banner b = Database.Banner.Find(id);

                if (b == null)
                {
                    errCodes = new ResponseDTO<Object>(ExitValue.ERR_NOTFOUND_CODE, ExitValue.ERR_NOTFOUND_DESC);
                    log.Error("BannerController - DELETE - Banner non trovato - " + errCodes);
                    return errCodes;
                }

                //ERASE IMAGE FROM STATIC DIRECTORY!!!!!!!!!!!!
                string picture = Path.GetFullPath(b.Url);
                // Both paths resolve against the working directory; only files inside
                // Documenti/banner/ are deleted, so a Url from the CSV import that points
                // elsewhere leaves the file system untouched while the row is still removed. A
                // null Url makes GetFullPath throw and the action answer ERR_INNER.
                if (picture.StartsWith(Path.GetFullPath("Documenti/banner/")))
                {
                    System.IO.File.Delete(picture);
                }

                Database.Banner.Remove(b);

                Database.SaveChanges();

                log.Info("BannerController - DELETE - END - id: " + id + " (SUCCESS)");
                // The entity's Id is still readable after the save, so the response echoes the
                // deleted banner's id.
                return new ResponseDTO<Object>(b.Id);

            } catch (Exception e)
            {
                log.Error(e);
                return new ResponseDTO<Object>(ExitValue.ERR_INNER_CODE, ExitValue.ERR_INNER_DESC);
            }
        }


    }
}
