/*
 * Holds client-side tournament state as static members, starting from the tournament chosen by the
 * id that SetId stores. It builds and caches a day/period timetable from TmDaily master rows. It
 * then derives a STATE for the current moment, either from clock comparisons against that
 * timetable (GetStateClient) or from the server-reported TmState (GetStateServer). Reward lists
 * are assembled from MasterTm and Reward master rows into RewardInfo tiers, and per-tournament
 * display flags live in a LocalData object that every save method loads, edits and writes back
 * whole. StartMatch is a coroutine that gates on level and state, calls the enter API with
 * throttling, polls until the match starts, fails or the waiting dialog closes, and reports
 * through its callback. Nearly every member reads the work property, so SetId must name a
 * tournament present in the work data before the rest is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TMDataManager {
	/// <summary>
	/// Each constant's value is identical to its own name, so the name itself is the key passed to
	/// Ws.TextResources.GetText, as StartMatch and ShowDialogLevelLimit do. Changing a name without
	/// its string, or the reverse, breaks the match with the text resources.
	/// </summary>
	public const string TXT_SYS__OK = "TXT_SYS__OK";
	public const string TXT_SL__00020 = "TXT_SL__00020";
	public const string TXT_TM__00001 = "TXT_TM__00001";
	public const string TXT_TM__00002 = "TXT_TM__00002";
	public const string TXT_TM__00003 = "TXT_TM__00003";
	public const string TXT_TM__00004 = "TXT_TM__00004";
	public const string TXT_TM__00005 = "TXT_TM__00005";
	public const string TXT_TM__00006 = "TXT_TM__00006";
	public const string TXT_TM__00007 = "TXT_TM__00007";
	public const string TXT_TM__00008 = "TXT_TM__00008";
	public const string TXT_TM__00009 = "TXT_TM__00009";
	public const string TXT_TM__00010 = "TXT_TM__00010";
	public const string TXT_TM__00011 = "TXT_TM__00011";
	public const string TXT_TM__00012 = "TXT_TM__00012";
	public const string TXT_TM__00013 = "TXT_TM__00013";
	public const string TXT_TM__00014 = "TXT_TM__00014";
	public const string TXT_TM__00015 = "TXT_TM__00015";
	public const string TXT_TM__00016 = "TXT_TM__00016";
	public const string TXT_TM__00017 = "TXT_TM__00017";
	public const string TXT_TM__00018 = "TXT_TM__00018";
	public const string TXT_TM__00019 = "TXT_TM__00019";
	public const string TXT_TM__00020 = "TXT_TM__00020";
	public const string TXT_TM__00021 = "TXT_TM__00021";
	public const string TXT_TM__00022 = "TXT_TM__00022";
	public const string TXT_TM__00023 = "TXT_TM__00023";
	public const string TXT_TM__00024 = "TXT_TM__00024";
	public const string TXT_TM__00025 = "TXT_TM__00025";
	public const string TXT_TM__00026 = "TXT_TM__00026";
	public const string TXT_TM__00027 = "TXT_TM__00027";
	public const string TXT_TM__00028 = "TXT_TM__00028";
	public const string TXT_TM__00029 = "TXT_TM__00029";
	public const string TXT_TM__00030 = "TXT_TM__00030";
	public const string TXT_TM__00031 = "TXT_TM__00031";
	public const string TXT_TM__00032 = "TXT_TM__00032";
	public const string TXT_TM__00033 = "TXT_TM__00033";
	public const string TXT_TM__00034 = "TXT_TM__00034";
	public const string TXT_TM__00035 = "TXT_TM__00035";
	public const string TXT_TM__00036 = "TXT_TM__00036";
	public const string TXT_TM__00037 = "TXT_TM__00037";
	public const string TXT_TM__00038 = "TXT_TM__00038";
	public const string TXT_TM__00039 = "TXT_TM__00039";
	public const string TXT_TM__00040 = "TXT_TM__00040";
	public const string TXT_TM__00041 = "TXT_TM__00041";
	public const string TXT_TM__00042 = "TXT_TM__00042";
	public const string TXT_TM__00043 = "TXT_TM__00043";
	public const string TXT_TM__00044 = "TXT_TM__00044";
	public const string TXT_TM__00045 = "TXT_TM__00045";
	public const string TXT_TM__00046 = "TXT_TM__00046";
	public const string TXT_TM__00047 = "TXT_TM__00047";
	public const string TXT_TM__00048 = "TXT_TM__00048";
	public const string TXT_TM__00049 = "TXT_TM__00049";
	public const string TXT_TM__00050 = "TXT_TM__00050";
	public const string TXT_TM__00051 = "TXT_TM__00051";
	public const string TXT_TM__00052 = "TXT_TM__00052";
	public const string TXT_TM__00053 = "TXT_TM__00053";
	public const string TXT_TM__00054 = "TXT_TM__00054";
	public const string TXT_TM__00055 = "TXT_TM__00055";
	public const string TXT_TM__00056 = "TXT_TM__00056";
	public const string TXT_TM__00057 = "TXT_TM__00057";
	public const string TXT_TM__00058 = "TXT_TM__00058";
	public const string TXT_TM__00059 = "TXT_TM__00059";
	public const string TXT_TM__00060 = "TXT_TM__00060";
	public const string TXT_TM__00061 = "TXT_TM__00061";
	public const string TXT_TM__00062 = "TXT_TM__00062";
	public const string TXT_TM__00063 = "TXT_TM__00063";
	public const string TXT_TM__00064 = "TXT_TM__00064";
	public const string TXT_TM__00065 = "TXT_TM__00065";
	public const string TXT_TM__00066 = "TXT_TM__00066";
	public const string TXT_TM__00067 = "TXT_TM__00067";
	public const string TXT_TM__00068 = "TXT_TM__00068";
	public const string TXT_TM__00069 = "TXT_TM__00069";
	public const string TXT_TM__00070 = "TXT_TM__00070";
	public const string TXT_TM__00071 = "TXT_TM__00071";
	public const string TXT_TM__00072 = "TXT_TM__00072";
	public const string TXT_TM__00073 = "TXT_TM__00073";
	public const string TXT_TM__00074 = "TXT_TM__00074";
	public const string TXT_TM__00075 = "TXT_TM__00075";
	public const string TXT_TM__00076 = "TXT_TM__00076";
	public const string TXT_TM__00077 = "TXT_TM__00077";
	public const string TXT_TM__00078 = "TXT_TM__00078";
	public const string TXT_TM__00079 = "TXT_TM__00079";
	public const string TXT_TM__00080 = "TXT_TM__00080";
	public const string TXT_TM__00081 = "TXT_TM__00081";
	public const string TXT_TM__00082 = "TXT_TM__00082";
	public const string TXT_TM__00083 = "TXT_TM__00083";
	public const string TXT_TM__00084 = "TXT_TM__00084";
	public const string TXT_TM__00085 = "TXT_TM__00085";
	public const string TXT_TM__00086 = "TXT_TM__00086";
	public const string TXT_TM__00087 = "TXT_TM__00087";
	public const string TXT_TM__00088 = "TXT_TM__00088";
	public const string TXT_TM__00089 = "TXT_TM__00089";
	public const string TXT_TM__00090 = "TXT_TM__00090";
	public const string TXT_TM__00091 = "TXT_TM__00091";
	public const string TXT_TM__00092 = "TXT_TM__00092";
	public const string TXT_TM__00093 = "TXT_TM__00093";
	public const string TXT_TM__00094 = "TXT_TM__00094";
	public const string TXT_TM__00095 = "TXT_TM__00095";
	public const string TXT_TM__00096 = "TXT_TM__00096";
	public const string TXT_TM__00097 = "TXT_TM__00097";
	public const string TXT_TM__00098 = "TXT_TM__00098";
	public const string TXT_TM__00099 = "TXT_TM__00099";
	public const string TXT_TM__00100 = "TXT_TM__00100";
	public const string TXT_TM__00101 = "TXT_TM__00101";
	public const string TXT_TM__00102 = "TXT_TM__00102";
	public const string TXT_TM__00103 = "TXT_TM__00103";
	public const string TXT_TM__00104 = "TXT_TM__00104";
	public const string TXT_TM__00105 = "TXT_TM__00105";
	public const string TXT_TM__00106 = "TXT_TM__00106";
	public const string TXT_TM__00107 = "TXT_TM__00107";
	public const string TXT_TM__00108 = "TXT_TM__00108";
	public const string TXT_TM__00109 = "TXT_TM__00109";
	public const string TXT_TM__00110 = "TXT_TM__00110";
	public const string TXT_TM__00111 = "TXT_TM__00111";
	public const string TXT_TM__00112 = "TXT_TM__00112";
	public const string TXT_TM__00113 = "TXT_TM__00113";
	public const string TXT_TM__00114 = "TXT_TM__00114";
	public const string TXT_TM__00115 = "TXT_TM__00115";
	public const string TXT_TM__00116 = "TXT_TM__00116";
	public const string TXT_TM__00117 = "TXT_TM__00117";
	public const string TXT_TM__00118 = "TXT_TM__00118";
	public const string TXT_TM__00119 = "TXT_TM__00119";
	public const string TXT_TM__00120 = "TXT_TM__00120";
	public const string TXT_TM__00121 = "TXT_TM__00121";
	public const string TXT_TM__00122 = "TXT_TM__00122";
	public const string TXT_TM__00123 = "TXT_TM__00123";
	public const string TXT_TM__00124 = "TXT_TM__00124";
	public const string TXT_TM__00125 = "TXT_TM__00125";
	public const string TXT_TM__00126 = "TXT_TM__00126";
	public const string TXT_TM__00127 = "TXT_TM__00127";
	public const string TXT_TM__00128 = "TXT_TM__00128";
	public const string TXT_TM__00129 = "TXT_TM__00129";
	public const string TXT_TM__00130 = "TXT_TM__00130";
	public const string TXT_TM__00131 = "TXT_TM__00131";
	public const string TXT_TM__00132 = "TXT_TM__00132";
	public const string TXT_TM__00133 = "TXT_TM__00133";
	public const string TXT_TM__00134 = "TXT_TM__00134";
	public const string TXT_TM__00135 = "TXT_TM__00135";
	public const string TXT_TM__00136 = "TXT_TM__00136";
	public const string TXT_TM__00137 = "TXT_TM__00137";
	public const string TXT_TM__00138 = "TXT_TM__00138";
	public const string TXT_TM__00139 = "TXT_TM__00139";
	public const string TXT_TM__00140 = "TXT_TM__00140";
	public const string TXT_TM__00141 = "TXT_TM__00141";
	public const string TXT_TM__00142 = "TXT_TM__00142";
	public const string TXT_TM__00143 = "TXT_TM__00143";
	public const string TXT_TM__00144 = "TXT_TM__00144";
	public const string TXT_TM__00145 = "TXT_TM__00145";
	public const string TXT_TM__00146 = "TXT_TM__00146";
	public const string TXT_TM__00147 = "TXT_TM__00147";
	public const string TXT_TM__00148 = "TXT_TM__00148";
	public const string TXT_TM__00149 = "TXT_TM__00149";
	public const string TXT_TM__00150 = "TXT_TM__00150";
	public const string TXT_TM__00151 = "TXT_TM__00151";
	public const string TXT_TM__00152 = "TXT_TM__00152";
	public const string TXT_TM__00153 = "TXT_TM__00153";
	public const string TXT_TM__00154 = "TXT_TM__00154";
	public const string TXT_TM__00155 = "TXT_TM__00155";
	public const string TXT_TM__00156 = "TXT_TM__00156";
	public const string TXT_TM__00157 = "TXT_TM__00157";
	public const string TXT_TM__00158 = "TXT_TM__00158";
	public const string TXT_TM__00159 = "TXT_TM__00159";
	public const string TXT_TM__00160 = "TXT_TM__00160";
	public const string TXT_TM__00161 = "TXT_TM__00161";
	public const string TXT_TM__00162 = "TXT_TM__00162";
	public const string TXT_TM__00163 = "TXT_TM__00163";
	public const string TXT_TM__00164 = "TXT_TM__00164";
	public const string TXT_TM__00165 = "TXT_TM__00165";
	public const string TXT_TM__00166 = "TXT_TM__00166";
	public const string TXT_TM__00167 = "TXT_TM__00167";
	public const string TXT_TM__00168 = "TXT_TM__00168";
	public const string TXT_TM__00169 = "TXT_TM__00169";
	public const string TXT_TM__00170 = "TXT_TM__00170";
	public const string TXT_TM__00171 = "TXT_TM__00171";
	public const string TXT_TM__00172 = "TXT_TM__00172";
	public const string TXT_TM__00173 = "TXT_TM__00173";
	public const string TXT_TM__00174 = "TXT_TM__00174";
	public const string TXT_TM__00175 = "TXT_TM__00175";
	public const string TXT_TM__00176 = "TXT_TM__00176";
	public const string TXT_TM__00177 = "TXT_TM__00177";
	public const string TXT_TM__00178 = "TXT_TM__00178";
	public const string TXT_TM__00179 = "TXT_TM__00179";
	public const string TXT_TM__00180 = "TXT_TM__00180";
	public const string TXT_TM__00181 = "TXT_TM__00181";
	public const string TXT_TM__00182 = "TXT_TM__00182";
	public const string TXT_TM__00183 = "TXT_TM__00183";
	public const string TXT_TM__00184 = "TXT_TM__00184";
	public const string TXT_TM__00185 = "TXT_TM__00185";
	public const string TXT_TM__00186 = "TXT_TM__00186";
	public const string TXT_TM__00187 = "TXT_TM__00187";
	public const string TXT_TM__00188 = "TXT_TM__00188";
	public const string TXT_TM__00189 = "TXT_TM__00189";
	public const string TXT_TM__00190 = "TXT_TM__00190";
	public const string TXT_TM__00191 = "TXT_TM__00191";
	public const string TXT_TM__00192 = "TXT_TM__00192";
	public const string TXT_TM__00193 = "TXT_TM__00193";
	public const string TXT_TM__00194 = "TXT_TM__00194";
	public const string TXT_TM__00195 = "TXT_TM__00195";
	public const string TXT_TM__00196 = "TXT_TM__00196";
	public const string TXT_TM__00197 = "TXT_TM__00197";
	public const string TXT_TM__00198 = "TXT_TM__00198";
	public const string TXT_TM__00199 = "TXT_TM__00199";
	public const string TXT_TM__00200 = "TXT_TM__00200";
	public const string TXT_TM__00201 = "TXT_TM__00201";
	public const string TXT_TM__00202 = "TXT_TM__00202";
	public const string TXT_TM__00203 = "TXT_TM__00203";
	public const string TXT_TM__00204 = "TXT_TM__00204";
	public const string TXT_TM__00205 = "TXT_TM__00205";
	public const string TXT_TM__00206 = "TXT_TM__00206";
	public const string TXT_TM__00207 = "TXT_TM__00207";
	public const string TXT_TM__00208 = "TXT_TM__00208";
	public const string TXT_TM__00209 = "TXT_TM__00209";
	public const string TXT_TM__00210 = "TXT_TM__00210";
	public const string TXT_TM__00211 = "TXT_TM__00211";
	public const string TXT_TM__00212 = "TXT_TM__00212";
	public const string TXT_TM__00213 = "TXT_TM__00213";
	public const string TXT_TM__00214 = "TXT_TM__00214";
	public const string TXT_TM__00215 = "TXT_TM__00215";
	public const string TXT_TM__00216 = "TXT_TM__00216";
	public const string TXT_TM__00217 = "TXT_TM__00217";
	public const string TXT_TM__00218 = "TXT_TM__00218";
	public const string TXT_TM__00219 = "TXT_TM__00219";
	public const string TXT_TM__00220 = "TXT_TM__00220";
	public const string TXT_TM__00221 = "TXT_TM__00221";
	public const string TXT_TM__00222 = "TXT_TM__00222";
	public const string TXT_TM__00223 = "TXT_TM__00223";
	public const string TXT_TM__00224 = "TXT_TM__00224";
	public const string TXT_TM__00225 = "TXT_TM__00225";
	public const string TXT_TM__00226 = "TXT_TM__00226";
	public const string TXT_TM__00227 = "TXT_TM__00227";
	public const string TXT_TM__00228 = "TXT_TM__00228";
	public const string TXT_TM__00229 = "TXT_TM__00229";
	public const string TXT_TM__00230 = "TXT_TM__00230";
	public const string TXT_TM__00231 = "TXT_TM__00231";
	public const string TXT_TM__00232 = "TXT_TM__00232";
	public const string TXT_TM__00233 = "TXT_TM__00233";
	public const string TXT_TM__00234 = "TXT_TM__00234";
	public const string TXT_TM__00235 = "TXT_TM__00235";
	public const string TXT_TM__00236 = "TXT_TM__00236";
	public const string TXT_TM__00237 = "TXT_TM__00237";
	public const string TXT_TM__00238 = "TXT_TM__00238";
	public const string TXT_TM__00239 = "TXT_TM__00239";
	public const string TXT_TM__00240 = "TXT_TM__00240";
	public const string TXT_TM__00241 = "TXT_TM__00241";
	public const string TXT_TM__00242 = "TXT_TM__00242";
	public const string TXT_TM__00243 = "TXT_TM__00243";
	public const string TXT_TM__00244 = "TXT_TM__00244";
	public const string TXT_TM__00245 = "TXT_TM__00245";
	public const string TXT_TM__00246 = "TXT_TM__00246";
	public const string TXT_TM__00247 = "TXT_TM__00247";
	public const string TXT_TM__00248 = "TXT_TM__00248";
	public const string TXT_TM__00249 = "TXT_TM__00249";
	public const string TXT_TM__00250 = "TXT_TM__00250";
	public const string TXT_TM__00251 = "TXT_TM__00251";
	public const string TXT_TM__00252 = "TXT_TM__00252";
	public const string TXT_TM__00253 = "TXT_TM__00253";
	public const string TXT_TM__00254 = "TXT_TM__00254";
	public const string TXT_TM__00255 = "TXT_TM__00255";
	public const string TXT_TM__00256 = "TXT_TM__00256";
	public const string TXT_TM__00257 = "TXT_TM__00257";
	public const string TXT_TM__00258 = "TXT_TM__00258";
	public const string TXT_TM__00259 = "TXT_TM__00259";
	public const string TXT_TM__00260 = "TXT_TM__00260";
	public const string TXT_TM__00261 = "TXT_TM__00261";
	public const string TXT_TM__00262 = "TXT_TM__00262";
	public const string TXT_TM__00263 = "TXT_TM__00263";
	public const string TXT_TM__00264 = "TXT_TM__00264";
	public const string TXT_TM__00265 = "TXT_TM__00265";
	public const string TXT_TM__00266 = "TXT_TM__00266";
	public const string TXT_TM__00267 = "TXT_TM__00267";
	public const string TXT_TM__00268 = "TXT_TM__00268";
	public const string TXT_TM__00269 = "TXT_TM__00269";
	public const string TXT_TM__00270 = "TXT_TM__00270";
	public const string TXT_TM__00271 = "TXT_TM__00271";
	public const string TXT_TM__00272 = "TXT_TM__00272";
	public const string TXT_TM__00273 = "TXT_TM__00273";
	public const string TXT_TM__00274 = "TXT_TM__00274";
	public const string TXT_TM__00275 = "TXT_TM__00275";
	public const string TXT_TM__00276 = "TXT_TM__00276";
	public const string TXT_TM__00277 = "TXT_TM__00277";
	public const string TXT_TM__00278 = "TXT_TM__00278";
	public const string TXT_TM__00279 = "TXT_TM__00279";
	public const string TXT_TM__00280 = "TXT_TM__00280";
	public const string TXT_TM__00281 = "TXT_TM__00281";
	public const string TXT_TM__00282 = "TXT_TM__00282";
	public const string TXT_TM__00283 = "TXT_TM__00283";
	public const string TXT_TM__00284 = "TXT_TM__00284";
	public const string TXT_TM__00285 = "TXT_TM__00285";
	public const string TXT_TM__00286 = "TXT_TM__00286";
	public const string TXT_TM__00287 = "TXT_TM__00287";
	public const string TXT_TM__00288 = "TXT_TM__00288";
	public const string TXT_TM__00289 = "TXT_TM__00289";
	public const string TXT_TM__00290 = "TXT_TM__00290";
	public const string TXT_TM__00291 = "TXT_TM__00291";
	public const string TXT_TM__00292 = "TXT_TM__00292";
	public const string TXT_TM__00293 = "TXT_TM__00293";
	public const string TXT_TM__00294 = "TXT_TM__00294";
	public const string TXT_TM__00295 = "TXT_TM__00295";
	public const string TXT_TM__00296 = "TXT_TM__00296";
	public const string TXT_TM__00297 = "TXT_TM__00297";
	public const string TXT_TM__00298 = "TXT_TM__00298";
	public const string TXT_TM__00299 = "TXT_TM__00299";
	public const string TXT_TM__00300 = "TXT_TM__00300";
	public const string TXT_TM__00301 = "TXT_TM__00301";
	public const string TXT_TM__00302 = "TXT_TM__00302";
	public const string TXT_TM__00303 = "TXT_TM__00303";
	public const string TXT_TM__00304 = "TXT_TM__00304";
	public const string TXT_TM__00305 = "TXT_TM__00305";
	public const string TXT_TM__00306 = "TXT_TM__00306";
	public const string TXT_TM__00307 = "TXT_TM__00307";
	public const string TXT_TM__00308 = "TXT_TM__00308";
	public const string TXT_TM__00309 = "TXT_TM__00309";
	public const string TXT_TM__00310 = "TXT_TM__00310";
	public const string TXT_TM__00311 = "TXT_TM__00311";
	public const string TXT_TM__00312 = "TXT_TM__00312";
	public const string TXT_TM__00313 = "TXT_TM__00313";
	public const string TXT_TM__00314 = "TXT_TM__00314";
	public const string TXT_TM__00315 = "TXT_TM__00315";
	public const string TXT_TM__00316 = "TXT_TM__00316";
	public const string TXT_TM__00317 = "TXT_TM__00317";
	public const string TXT_TM__00318 = "TXT_TM__00318";
	public const string TXT_TM__00319 = "TXT_TM__00319";
	public const string TXT_TM__00320 = "TXT_TM__00320";
	public const string TXT_TM__00321 = "TXT_TM__00321";
	public const string TXT_TM__00322 = "TXT_TM__00322";
	public const string TXT_TM__00323 = "TXT_TM__00323";
	public const string TXT_TM__00324 = "TXT_TM__00324";
	public const string TXT_TM__00325 = "TXT_TM__00325";
	public const string TXT_TM__00326 = "TXT_TM__00326";
	public const string TXT_TM__00327 = "TXT_TM__00327";
	public const string TXT_TM__00328 = "TXT_TM__00328";
	public const string TXT_TM__00329 = "TXT_TM__00329";
	public const string TXT_TM__00330 = "TXT_TM__00330";
	public const string TXT_TM__00331 = "TXT_TM__00331";
	public const string TXT_TM__00332 = "TXT_TM__00332";
	public const string TXT_TM__00333 = "TXT_TM__00333";
	public const string TXT_TM__00334 = "TXT_TM__00334";
	public const string TXT_TM__00335 = "TXT_TM__00335";
	public const string TXT_TM__00336 = "TXT_TM__00336";
	public const string TXT_TM__00337 = "TXT_TM__00337";
	public const string TXT_TM__00338 = "TXT_TM__00338";
	public const string TXT_TM__00339 = "TXT_TM__00339";
	public const string TXT_TM__00340 = "TXT_TM__00340";
	public const string TXT_TM__00341 = "TXT_TM__00341";
	public const string TXT_TM__00342 = "TXT_TM__00342";
	public const string TXT_TM__00343 = "TXT_TM__00343";
	public const string TXT_TM__00344 = "TXT_TM__00344";
	public const string TXT_TM__00345 = "TXT_TM__00345";
	public const string TXT_TM__00346 = "TXT_TM__00346";
	public const string TXT_TM__00347 = "TXT_TM__00347";
	public const string TXT_TM__00348 = "TXT_TM__00348";
	public const string TXT_TM__00349 = "TXT_TM__00349";

	/// <summary>
	/// Upper bound on periods per day when the timetable is built. The period counter starts at 1
	/// and the builder stops taking a day's hours once the counter would pass this value, so at
	/// most six slots exist for any day.
	/// </summary>
	public static readonly uint PERIOD_MAX = 6;

	public static readonly int LOCAL_PUSH_ID_MIN = 6000;
	public static readonly int LOCAL_PUSH_ID_MAX = 6999;

	/// <summary>
	/// One timetable slot made by the schedule getter. Day and period are the 1-based keys it is
	/// stored under, and start and end are exactly one hour apart. Mode stays NONE when start falls
	/// in neither the qualifiers nor the finals window.
	/// </summary>
	public class Schedule {
		public uint day;
		public uint period;
		public MODE mode;
		public System.DateTime start = System.DateTime.MinValue;
		public System.DateTime end = System.DateTime.MinValue;
	}

	public enum MODE {
		NONE = 0,
		QUALIFIERS,
		FINALS,
	}

	/// <summary>
	/// One reward tier. rangeStart and rangeEnd are copied from the first master row of a group and
	/// stay 0 for the coin builders, which set no range. The list holds every reward of that group
	/// in sorted master order.
	/// </summary>
	public class RewardInfo {
		public TYPE_REWARD type;
		public uint rangeStart;
		public uint rangeEnd;
		public System.Collections.Generic.List<Reward> list = new System.Collections.Generic.List<Reward>();
	}

	/// <summary>
	/// The five numeric fields are copied from a master reward row, or set directly by the coin
	/// builders. The text fields start as empty strings and icon starts null.
	/// </summary>
	public class Reward {
		public CSDEF.REWARD.CATE category1;
		public uint category2;
		public uint category3;
		public uint num;
		public uint option;
		public string title = "";
		public string message = "";
		public string textButton = "";
		public UnityEngine.Sprite icon;
	}

	public enum TYPE_REWARD {
		NONE = 0,
		QUALIFIERS_MATCH_PLAY,
		QUALIFIERS_MATCH_WIN,
		REACH_FINALS,
		FINALS_MATCH_PLAY,
		FINALS_MATCH_WIN,
		FINALS_RANK,
		DAILY_HIGH_SCORE,
		FOLLOWER,
		EP_HIGH_SCORE,
	}

	public enum PAGE_REWARD {
		GACHA = 0,
		RANKING,
		MATCH,
		GIFT,
		EP,
	}

	/*
	 * 現在の日時の出現状況
	 */
	public enum STATE {
		NONE = 0,                                       // 空
		QUALIFIERS_BEFORE,                              // 予選前
		QUALIFIERS_PERIOD,                              // 予選時間内
		QUALIFIERS_PERIOD_INTERVAL,                     // 次の予選開催待機
		QUALIFIERS_COLLECTING_TO_QUALIFIERS,            // 集計中→予選
		QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE,      // 当日取材日→予選開催前
		QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT,  // 当日取材日→予選開催後
		QUALIFIERS_COLLECTING_TO_FINALS,                // 集計中→決勝
		QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE,          // 当日取材日→決勝開催前
		QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT,      // 当日取材日→決勝開催開始
		FINALS_PERIOD,                                  // 決勝時間内
		FINALS_PERIOD_INTERVAL,                         // 次の決勝開催待機
		FINALS_COLLECTING,                              // 集計中
		FINALS_END,                                     // 終了
		/// <summary>
		/// The two aliases reuse the values of QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT and
		/// QUALIFIERS_COLLECTING_TO_QUALIFIERS. A switch therefore cannot list an alias beside its
		/// target, comparisons treat them as equal, and ToString on such a value may return either
		/// name.
		/// </summary>
		PR_ADVANCE_FINAL = QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT,   // 旧名: 取材日→決勝進出
		RESULT_WAITING = QUALIFIERS_COLLECTING_TO_QUALIFIERS,           // 旧名: 結果待ち(集計中)
	}

	/*
	 * 現在から前後の予選・決勝日程
	 * 現在日時が予選開催前は now は null
	 */
	public enum RECENT {
		/// <summary>
		/// NONE serves only as ShiftSchedule's default, where it returns the base slot unchanged.
		/// The other three key the dictionaries built by the two GetScheduleRecent methods.
		/// </summary>
		NONE = 0,
		PREV,
		NOW,
		NEXT,
	}

	public static PAGE_REWARD pageReward = PAGE_REWARD.GACHA;

	/// <summary>
	/// Static caches shared across screens. The qualifier rankings are held per uint key, while the
	/// finals ranking, watch data and history each hold a single instance that starts null. Nothing
	/// in this class fills them or checks their age.
	/// </summary>
	public static System.Collections.Generic.Dictionary<uint, CacheRanking> cacheRankQualifiers = new System.Collections.Generic.Dictionary<uint, CacheRanking>();
	public static CacheRanking cacheRankFinal = null;
	public static CacheWatch cacheWatch = null;
	public static CacheHistory cacheHistory = null;
	public class CacheRanking {
		public Ws.WorkData.WorkNodeDic<Ws.WorkData.Result.Mode.Tm.GetRanking.RankingUserWork> users;
		public Ws.WorkData.Result.Mode.Tm.GetRanking.RankingUserWork userBorder;
		/// <summary>
		/// Stamped in UTC when the object is constructed, whereas the schedule code compares
		/// against Ws.WTTime.GetNowJST. Age checks on this field need a UTC clock to match.
		/// </summary>
		public System.DateTime lastUpdate = System.DateTime.UtcNow;
	}
	public class CacheWatch {
		public Ws.WorkData.WorkNodeDic<Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplaySummaryWork> listTop;
		public Ws.WorkData.WorkNodeDic<Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplaySummaryWork> listLatest;
		public Ws.WorkData.Result.Mode.Tm.GetReplaySummaryList.ReplaySummaryWork topUser;
		public ulong replayId;
		public System.DateTime lastUpdate = System.DateTime.UtcNow;
	}
	public class CacheHistory {
		public Ws.WorkData.WorkNodeDic<Ws.WorkData.Result.Mode.Tm.GetUserHistory.UserHistoryWork> histories;
		public uint scoreBest;
	}

	public static readonly uint EP_SCORE_NUM_MAX = 3;
	public static readonly float EP_RATE_WIN_SELF = 1;
	public static readonly float EP_RATE_WIN_RIVAL = 0.5f;
	public static readonly float EP_RATE_DRAW_SELF = 1;
	public static readonly float EP_RATE_DRAW_RIVAL = 0;
	public static readonly float EP_RATE_LOSE_SELF = 0.5f;
	public static readonly float EP_RATE_LOSE_RIVAL = 0;

	/// <summary>
	/// Per-device flags keyed first by TmId and then by TmNo. The two three-level maps add a day
	/// key below that, while isDispChamp stops at TmNo with a single flag. The Save methods create
	/// missing levels on demand, and the Is methods read any missing level as false.
	/// </summary>
	[System.Serializable]
	public class LocalData {
		public System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, bool>>> isDispDayResult = new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, bool>>>();
		public System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, bool>>> isEnterDayMatch = new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, bool>>>();
		public System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, bool>> isDispChamp = new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, bool>>();
	}

	/// <summary>
	/// Scale factors keyed by rank 1 through 8 only, as is dicRankScaleResult below. A rank outside
	/// that range has no entry, and indexing with it throws KeyNotFoundException.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int, float> dicRankScaleTop = new System.Collections.Generic.Dictionary<int, float>() {
		{ 1, 1.0f},
		{ 2, 0.85f},
		{ 3, 0.80f},
		{ 4, 0.72f},
		{ 5, 0.65f},
		{ 6, 0.60f},
		{ 7, 0.55f},
		{ 8, 0.50f},
	};

	public static System.Collections.Generic.Dictionary<int, float> dicRankScaleResult = new System.Collections.Generic.Dictionary<int, float>() {
		{ 1, 0.90f},
		{ 2, 0.85f},
		{ 3, 0.85f},
		{ 4, 0.80f},
		{ 5, 0.80f},
		{ 6, 0.75f},
		{ 7, 0.70f},
		{ 8, 0.65f},
	};

	public static readonly string BUNDLE_PATH_TM_BASE = "ws/menu/match/tm/menu_match_tm";
	public static readonly string BUNDLE_PATH_TM_SUB = "ws/menu/match/tm/menu_match_tm_sub";
	public static readonly string BUNDLE_PATH_MENU_COMMON = "ws/menu/menu_common";

	public static readonly string ASSET_TM_ENTRY = "TMEntryBaseObj";
	public static readonly string ASSET_TM_TOP = "TMTopBaseObj";
	public static readonly string ASSET_TM_MATCH_BEFORE = "TMMatchBeforeBaseObj";
	public static readonly string ASSET_TM_MATCH_RESULT = "TMMatchResultBaseObj";
	public static readonly string ASSET_TM_DAYS_RESULT = "TMDaysResultBaseObj";
	public static readonly string ASSET_TM_REWARD = "TMRewardBaseObj";
	public static readonly string ASSET_TM_DIALOG_ENTRY = "TMDialogEntryObj";
	public static readonly string ASSET_TM_DIALOG_REWARD_LIST = "TMDialogRewardListObj";
	public static readonly string ASSET_TM_DIALOG_EP_HIGH_SCORE = "TMDialogEPHighScoreObj";
	public static readonly string ASSET_TM_DIALOG_MATCHING = "TMDialogMatchingObj";
	public static readonly string ASSET_TM_DIALOG_RANK_FINAL = "TMDialogRankFinalObj";
	public static readonly string ASSET_TM_DIALOG_RANK_QUALIFIERS = "TMDialogRankQualifiersObj";
	public static readonly string ASSET_TM_DIALOG_RESULT_QUALIFIERS = "TMDialogResultQualifiersObj";
	public static readonly string ASSET_TM_DIALOG_WATCH = "TMDialogWatchObj";
	public static readonly string ASSET_TM_DIALOG_HISTORY = "TMDialogHistoryObj";
	public static readonly string ASSET_TM_DIALOG_HISTORY_NORMAL = "TMDialogHistoryNormalObj";
	public static readonly string ASSET_TM_DIALOG_REWARD_FOLLOW = "TMDialogRewardFollowObj";
	public static readonly string ASSET_TM_DIALOG_MENU = "TMDialogMenuObj";
	public static readonly string ASSET_TM_DIALOG_SCHEDULE = "TMDialogScheduleObj";
	public static readonly string ASSET_TM_DIALOG_GACHA_NOTICE = "TMDialogGachaNoticeObj";
	public static readonly string ASSET_MENU_COMMON_STORE_COIN_REWARD = "StoreCoinRewardObj";
	public static readonly string ASSET_MENU_COMMON_SUPPORT_WINDOW = "SupportWindowPopup";

	/// <summary>
	/// Reset to 0 by SetId, so any value here belongs to the tournament selected last.
	/// </summary>
	public static uint cacheCoinMatchGet = 0;

	public static string sceneNameBack = string.Empty;

	/// <summary>
	/// Id of the selected tournament. It starts at 1, is compared with TmId when resolving work,
	/// and keys the timetable cache.
	/// </summary>
	private static ulong _id = 1;
	/// <summary>
	/// Switching ids does not clear _schedule. The next schedule read builds a timetable only when
	/// the new id has none cached, and an id selected again later reuses its stored timetable.
	/// </summary>
	public static void SetId(ulong id) {
		_id = id;
		cacheCoinMatchGet = 0;
	}
	/// <summary>
	/// Returns the Taikais entry whose TmId equals _id, or null when the collection is missing,
	/// empty or holds no such entry. The loop only confirms that a match exists; the returned
	/// object comes from indexing Taikais by _id. The property is recomputed on every access, and
	/// most members below dereference it without a null check, so IsExist should be true before
	/// they run.
	/// </summary>
	public static Ws.WorkData.Mode.Tm.TaikaiWork work {
		get {
			if(Ws.WorkData.Work.Mode.Tm.Taikais.Exists() && Ws.WorkData.Work.Mode.Tm.Taikais.Count > 0) {
				foreach(var w in Ws.WorkData.Work.Mode.Tm.Taikais) {
					if(w.TmId == _id) {
						return Ws.WorkData.Work.Mode.Tm.Taikais[_id];
					}
				}
			}
			return null;
		}
		set {}
	}

	/// <summary>
	/// Guard for everything that reads work: false when no loaded tournament matches _id.
	/// </summary>
	public static bool IsExist() {
		if(work != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Built timetables keyed by tournament id, then day, then period. The schedule getter adds
	/// entries, and nothing in this class removes them.
	/// </summary>
	private static System.Collections.Generic.Dictionary<ulong, System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, Schedule>>> _schedule = new System.Collections.Generic.Dictionary<ulong, System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, Schedule>>>();
	/// <summary>
	/// Built lazily once per _id and then served from the cache. Later changes to master rows or to
	/// the tournament's schedule dates are not seen for an id that is already cached.
	/// </summary>
	public static System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, Schedule>> schedule {
		get {
			if(_schedule.ContainsKey(_id)) {
				return _schedule[_id];
			}
			// The qualifier and finals windows are read before the cache entry is added. If work
			// is null this throws before anything is stored, so a later call can still build the
			// entry.
			DateTime startTmSchedule = work.QualifiersSchedule.StartDt;
			DateTime endTmSchedule = work.QualifiersSchedule.EndDt;
			DateTime startFinalSchedule = work.FinalsSchedule.StartDt;
			DateTime endFinalSchedule = work.FinalsSchedule.EndDt;
			// The day map is stored before it is filled. An exception inside the loop leaves a
			// partly built timetable cached for this id, and later reads return it as is.
			_schedule.Add(_id, new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, Schedule>>());
			// Master rows for this tournament, sorted by Day. A Day value that appears twice makes
			// the Add below throw ArgumentException. Day numbers with a gap break the 1-to-Count
			// index loops in GetScheduleRecentClient and the Count-based lookups in
			// GetScheduleRecentServer.
			var masterT = Ws.MasterData.TmDaily.Where(ms => ms.TmId == work.TmId && ms.TmNo == work.TmNo).OrderBy(ms => ms.Day);
			foreach(var master in masterT) {
				_schedule[_id].Add(master.Day, new System.Collections.Generic.Dictionary<uint, Schedule>());
				uint period = 1;
				// Master Day N is placed N-1 calendar days after the qualifiers start, so Day 3
				// falls two days after QualifiersSchedule.StartDt. Only the date part of this
				// value is used below.
				DateTime day = startTmSchedule.AddDays(master.Day - 1);
				// Periods are numbered by position among the positive start hours, not by their
				// slot in the master row. Hours listed as 0, 12, 0, 20 give period 1 at 12:00 and
				// period 2 at 20:00.
				foreach(var startHour in master.GetPeriodStartHours()) {
					if(startHour <= 0) {
						continue;
					}
					//トーナメント仕様でざっくり対処
					if(period > PERIOD_MAX) {
						// The limit is tested after the zero filter, so skipped zero entries do
						// not count toward it. Once six periods are stored, the remaining hours of
						// that day are dropped.
						break;
					}
					// Start is midnight of the slot's date plus the start hour, and every slot
					// lasts exactly 60 minutes. A start hour of 20 gives 20:00 to 21:00, and hours
					// of 24 or more roll into the following date.
					DateTime datedisp = new DateTime(day.Year, day.Month, day.Day, 0, 0, 0);
					DateTime start = datedisp.AddHours(startHour);
					DateTime end = start.AddMinutes(60);
					_schedule[_id][master.Day].Add(period, new Schedule() {
						day = master.Day,
						period = period,
						start = start,
						end = end,
					});
					// Mode is decided from the slot's start alone, with the qualifiers window
					// tested first. A start inside neither window leaves mode at NONE, which
					// matches neither mode in GetListDayQualifiers, GetListDayFinal or
					// GetStateClient.
					if(WSCCommon.IsWithinPeriod(startTmSchedule, endTmSchedule, _schedule[_id][master.Day][period].start)) {
						_schedule[_id][master.Day][period].mode = MODE.QUALIFIERS;
					} else if(WSCCommon.IsWithinPeriod(startFinalSchedule, endFinalSchedule, _schedule[_id][master.Day][period].start)) {
						_schedule[_id][master.Day][period].mode = MODE.FINALS;
					}
					period++;
				}
			}
			return _schedule[_id];
		}
		set{}
	}
	/// <summary>
	/// Start of day 1, period 1. This throws KeyNotFoundException when the timetable has no day 1
	/// or day 1 has no positive start hour. GetStateServer calls it for every TmState other than
	/// the two collecting states and UNKNOWN.
	/// </summary>
	public static DateTime GetDateQualifiersFirst() {
		return schedule[1][1].start;
	}
	/// <summary>
	/// Combines the date of the day's first slot with the time of day of NextDatelineDt. A first
	/// slot at 20:00 and a dateline at 05:00:00 give 05:00:00 on that same date, which is earlier
	/// than the slot. An unknown day returns default(DateTime), and a day present without a period
	/// 1 throws.
	/// </summary>
	public static DateTime GetDateDayStart(uint day) {
		DateTime ret = new DateTime();
		if(schedule.ContainsKey(day)) {
			DateTime first = schedule[day][1].start;
			DateTime nextDate = Ws.WorkData.Work.Systems.NextDatelineDt;
			ret = new DateTime(first.Year, first.Month, first.Day, nextDate.Hour, nextDate.Minute, nextDate.Second);
		}
		return ret;
	}
	/// <summary>
	/// Collects each day that has at least one QUALIFIERS slot, once, in the dictionary's
	/// enumeration order. A day holding both qualifier and finals slots appears here and in
	/// GetListDayFinal.
	/// </summary>
	public static List<uint> GetListDayQualifiers() {
		List<uint> list = new List<uint>();
		foreach(var sc1 in schedule) {
			foreach(var sc2 in sc1.Value) {
				if(sc2.Value.mode == MODE.QUALIFIERS && !list.Contains(sc2.Value.day)) {
					list.Add(sc2.Value.day);
				}
			}
		}
		return list;
	}
	/// <summary>
	/// Same scan for FINALS slots. NeedsDispDaysResult reads element 0 of this list in FINALS_END,
	/// so the list must not be empty there.
	/// </summary>
	public static List<uint> GetListDayFinal() {
		List<uint> list = new List<uint>();
		foreach(var sc1 in schedule) {
			foreach(var sc2 in sc1.Value) {
				if(sc2.Value.mode == MODE.FINALS && !list.Contains(sc2.Value.day)) {
					list.Add(sc2.Value.day);
				}
			}
		}
		return list;
	}
	/// <summary>
	/// The two EVE states report the previous day, so work.Day 4 displays as day 3. Every other
	/// state passes work.Day through unchanged.
	/// </summary>
	public static uint GetDispDay(STATE state) {
		uint day = work.Day;
		switch(state) {
			case STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:
			case STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
				day -= 1;
				break;
		}
		return day;
	}

	//クライアント時刻をもとに前後の予選・決勝日時を取得
	public static System.Collections.Generic.Dictionary<RECENT, Schedule> GetScheduleRecentClient() {
		// Builds PREV, NOW and NEXT from clock comparisons only, scanning days 1 to schedule.Count
		// and periods 1 to each day's Count. Keys must therefore run without gaps. All three start
		// null and stay null when no slot qualifies.
		System.Collections.Generic.Dictionary<RECENT, Schedule> recent = new System.Collections.Generic.Dictionary<RECENT, Schedule>() {
			{ RECENT.PREV, null },
			{ RECENT.NOW, null },
			{ RECENT.NEXT, null },
		};
		for(uint day = 1; day <= schedule.Count; day++) {
			for(uint period = 1; period <= schedule[day].Count; period++) {
				// Scanning forward and overwriting on each hit leaves the last slot in timetable
				// order whose end is already past. With slots ending at 13:00 and 21:00 and the
				// clock at 22:00, PREV is the 21:00 slot. The clock is read again on each
				// comparison.
				if(schedule[day][period].end < Ws.WTTime.GetNowJST()) {
					recent[RECENT.PREV] = schedule[day][period];
				}
			}
		}
		for(uint day = 1; day <= schedule.Count; day++) {
			for(uint period = 1; period <= schedule[day].Count; period++) {
				// Overwriting on each hit means a later slot would win if two matched. One-hour
				// slots placed at distinct start hours give at most one match.
				if(WSCCommon.IsWithinPeriod(schedule[day][period].start, schedule[day][period].end, null)) {
					recent[RECENT.NOW] = schedule[day][period];
				}
			}
		}
		// The backward scan overwrites on each hit, so NEXT ends as the earliest slot in timetable
		// order that starts after now. The unsigned loops end because decrementing 1 yields 0,
		// which fails the >= 1 test.
		for(uint day = (uint)schedule.Count; day >= 1; day--) {
			for(uint period = (uint)schedule[day].Count; period >= 1; period--) {
				if(Ws.WTTime.GetNowJST() < schedule[day][period].start) {
					recent[RECENT.NEXT] = schedule[day][period];
				}
			}
		}
		return recent;
	}

	//サーバー時刻をもとに前後の予選・決勝日時を取得
	public static System.Collections.Generic.Dictionary<RECENT, Schedule> GetScheduleRecentServer() {
		// Builds the same PREV/NOW/NEXT map from the server's view. GetStateServer chooses the
		// case, work.Day and work.Period name the anchor slot, and ShiftSchedule steps from that
		// anchor. STATE.NONE matches no case and returns all three as null.
		System.Collections.Generic.Dictionary<RECENT, Schedule> recent = new System.Collections.Generic.Dictionary<RECENT, Schedule>() {
			{ RECENT.PREV, null },
			{ RECENT.NOW, null },
			{ RECENT.NEXT, null },
		};

		switch(GetStateServer()) {
			case STATE.QUALIFIERS_BEFORE:
				recent[RECENT.PREV] = null;
				recent[RECENT.NOW] = null;
				// Before qualifiers only NEXT is set, to the first slot. Day 1 period 1 is indexed
				// directly and throws if either is missing.
				recent[RECENT.NEXT] = schedule[1][1];
				break;
			case STATE.QUALIFIERS_PERIOD:
			case STATE.FINALS_PERIOD:
				// During a period, the slot at work.Day/work.Period becomes NOW and its neighbours
				// become PREV and NEXT. If that pair is not in the timetable, all three stay null.
				// The break exits only the inner loop, which is enough because day keys are
				// unique.
				foreach(var day in schedule) {
					if(day.Key == work.Day) {
						foreach(var period in day.Value) {
							if(period.Value.period == work.Period) {
								recent[RECENT.NOW] = period.Value;
								break;
							}
						}
					}
				}
				if(recent[RECENT.NOW] != null) {
					recent[RECENT.PREV] = ShiftSchedule(recent[RECENT.NOW], RECENT.PREV);
					recent[RECENT.NEXT] = ShiftSchedule(recent[RECENT.NOW], RECENT.NEXT);
				}
				break;
			case STATE.QUALIFIERS_PERIOD_INTERVAL:
			case STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:
			case STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:
			case STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
			case STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
			case STATE.FINALS_PERIOD_INTERVAL:
				// Between periods, work.Period names the upcoming slot, so that slot becomes NEXT
				// and the one before it becomes PREV. For example, work.Day 2 and work.Period 1
				// give NEXT as day 2 period 1 and PREV as the last period of day 1.
				recent[RECENT.NOW] = null;
				foreach(var day in schedule) {
					if(day.Key == work.Day) {
						foreach(var period in day.Value) {
							if(period.Value.period == work.Period) {
								recent[RECENT.NEXT] = period.Value;
								break;
							}
						}
					}
				}
				if(recent[RECENT.NEXT] != null) {
					recent[RECENT.PREV] = ShiftSchedule(recent[RECENT.NEXT], RECENT.PREV);
				}
				break;
			case STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:
			case STATE.QUALIFIERS_COLLECTING_TO_FINALS:
				recent[RECENT.NOW] = null;
				// While collecting, PREV is the last period of work.Day; its Count equals its
				// highest period because periods are numbered from 1 without gaps. NEXT is then
				// period 1 of the following day, or null when no such day exists.
				if(schedule.ContainsKey(work.Day)) {
					recent[RECENT.PREV] = schedule[work.Day][(uint)schedule[work.Day].Count];
				}
				if(recent[RECENT.PREV] != null) {
					recent[RECENT.NEXT] = ShiftSchedule(recent[RECENT.PREV], RECENT.NEXT);
				}
				break;
			case STATE.FINALS_COLLECTING:
			case STATE.FINALS_END:
				// After finals, PREV is the last period of the highest-numbered day. Count is used
				// as the key for both, which again assumes keys run from 1 without gaps.
				recent[RECENT.PREV] = schedule[(uint)schedule.Count][(uint)schedule[(uint)schedule.Count].Count];
				break;
		}
		return recent;
	}

	/// <summary>
	/// Steps one slot backward or forward within the same day when the neighbouring period exists.
	/// Otherwise it moves to the last period of the previous day or period 1 of the next day, and
	/// returns null past either end. For day 1 period 1 going back, period - 1 and day - 1 are both
	/// 0, which is not a key, so the result is null. The local named schedule hides the static
	/// property, hence the TMDataManager-qualified lookups, and the base's own day must exist or
	/// the first lookup throws.
	/// </summary>
	private static Schedule ShiftSchedule(Schedule scheduleBase, RECENT recent = RECENT.NONE) {
		Schedule schedule = scheduleBase;
		uint day = scheduleBase.day;
		uint period = scheduleBase.period;
		switch(recent) {
			case RECENT.PREV:
				if(TMDataManager.schedule[day].ContainsKey(period - 1)) {
					schedule = TMDataManager.schedule[day][period - 1];
				} else {
					if(TMDataManager.schedule.ContainsKey(day - 1)) {
						schedule = TMDataManager.schedule[day - 1][(uint)TMDataManager.schedule[day - 1].Count];
					} else {
						schedule = null;
					}
				}
				break;
			case RECENT.NEXT:
				if(TMDataManager.schedule[day].ContainsKey(period + 1)) {
					schedule = TMDataManager.schedule[day][period + 1];
				} else {
					if(TMDataManager.schedule.ContainsKey(day + 1)) {
						schedule = TMDataManager.schedule[day + 1][1];
					} else {
						schedule = null;
					}
				}
				break;
		}
		return schedule;
	}

	/// <summary>
	/// Two nulls count as the same, while one null against a slot does not. Two slots match on day
	/// and period alone; start, end and mode are not compared.
	/// </summary>
	public static bool IsSameSchedule(Schedule schedule1, Schedule schedule2) {
		bool ret = true;
		if(schedule1 == null && schedule2 != null) {
			ret = false;
		} else if(schedule1 != null && schedule2 == null) {
			ret = false;
		} else if(schedule1 != null && schedule2 != null) {
			if(schedule1.day != schedule2.day || schedule1.period != schedule2.period) {
				ret = false;
			}
		}
		return ret;
	}

	/// <summary>
	/// Picks a state from the clock-based PREV/NOW/NEXT map plus work.TmState. Branches are tested
	/// top to bottom and the first match wins, so reordering them changes results. Anything no
	/// branch matches, such as a PREV slot whose mode is NONE, ends in FINALS_END.
	/// </summary>
	public static STATE GetStateClient() {
		System.Collections.Generic.Dictionary<RECENT, Schedule> recent = GetScheduleRecentClient();
		//予選前
		if(recent[RECENT.PREV] == null && recent[RECENT.NOW] == null) {
			// No slot has ended and none is running, which also covers an empty timetable. NEXT is
			// not consulted for this result.
			return STATE.QUALIFIERS_BEFORE;
		} else
		//予選時間内
		if(recent[RECENT.NOW] != null && recent[RECENT.NOW].mode == MODE.QUALIFIERS) {
			return STATE.QUALIFIERS_PERIOD;
		} else
		//次の予選開催待機
		if(recent[RECENT.NOW] == null
			&& recent[RECENT.PREV] != null && recent[RECENT.PREV].mode == MODE.QUALIFIERS
			&& recent[RECENT.NEXT] != null
			&& recent[RECENT.PREV].day == recent[RECENT.NEXT].day) {
			// A qualifier slot has ended and the next slot falls on the same day, whatever that
			// slot's mode is.
			return STATE.QUALIFIERS_PERIOD_INTERVAL;
		} else
		//集計中→予選
		if(recent[RECENT.NOW] == null
			&& recent[RECENT.PREV] != null && recent[RECENT.PREV].mode == MODE.QUALIFIERS
			&& recent[RECENT.NEXT] != null && recent[RECENT.NEXT].mode == MODE.QUALIFIERS
			&& recent[RECENT.PREV].day != recent[RECENT.NEXT].day
			&& work.TmState == CSDEF.TM.TM_STATE.QUALIFIERS_COLLECTING) {
			// The next slot is a qualifier slot on a later day and the server reports
			// QUALIFIERS_COLLECTING. The branch after this one takes the same day change when the
			// server reports any other state.
			return STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS;
		} else
		//当日取材日→予選開催前
		if(recent[RECENT.NOW] == null
			&& recent[RECENT.PREV] != null && recent[RECENT.PREV].mode == MODE.QUALIFIERS
			&& recent[RECENT.NEXT] != null && recent[RECENT.NEXT].mode == MODE.QUALIFIERS
			&& recent[RECENT.PREV].day != recent[RECENT.NEXT].day
			&& work.TmState != CSDEF.TM.TM_STATE.QUALIFIERS_COLLECTING) {
			// IsEve splits the day change by how the clock relates to the server's next dateline;
			// the exact hour test is described at IsEve.
			if(IsEve()) {
				return STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE;
			} else {
				return STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT;
			}
		} else
		//集計中→決勝
		if(recent[RECENT.NOW] == null
			&& recent[RECENT.PREV] != null && recent[RECENT.PREV].mode == MODE.QUALIFIERS
			&& recent[RECENT.NEXT] != null && recent[RECENT.NEXT].mode == MODE.FINALS
			&& recent[RECENT.PREV].day != recent[RECENT.NEXT].day
			&& work.TmState == CSDEF.TM.TM_STATE.QUALIFIERS_COLLECTING) {
			// Same split as the qualifier case, but with a finals slot next. QUALIFIERS_COLLECTING
			// from the server selects collecting, and any other state goes to the eve test below.
			return STATE.QUALIFIERS_COLLECTING_TO_FINALS;
		} else
		//当日取材日→決勝開催前
		if(recent[RECENT.NOW] == null
			&& recent[RECENT.PREV] != null && recent[RECENT.PREV].mode == MODE.QUALIFIERS
			&& recent[RECENT.NEXT] != null && recent[RECENT.NEXT].mode == MODE.FINALS
			&& recent[RECENT.PREV].day != recent[RECENT.NEXT].day
			&& work.TmState != CSDEF.TM.TM_STATE.QUALIFIERS_COLLECTING) {
			if(IsEve()) {
				return STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE;
			} else {
				return STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT;
			}
		} else
		//決勝時間内
		if(recent[RECENT.NOW] != null && recent[RECENT.NOW].mode == MODE.FINALS) {
			return STATE.FINALS_PERIOD;
		} else
		//次の決勝開催待機
		if(recent[RECENT.NOW] == null && recent[RECENT.PREV] != null && recent[RECENT.PREV].mode == MODE.FINALS && recent[RECENT.NEXT] != null) {
			// A finals slot has ended and another slot follows, on any day.
			return STATE.FINALS_PERIOD_INTERVAL;
		} else
		//決勝集計中
		if(recent[RECENT.NOW] == null && recent[RECENT.PREV] != null && recent[RECENT.PREV].mode == MODE.FINALS
			&& recent[RECENT.NEXT] == null && work.TmState == CSDEF.TM.TM_STATE.FINALS_COLLECTING) {
			// Reached only when no slot follows and the server reports FINALS_COLLECTING. Without
			// that server state, the end of the last finals slot leads straight to FINALS_END.
			return STATE.FINALS_COLLECTING;
		} else
		//決勝終了結果確定
		{
			return STATE.FINALS_END;
		}
	}

	/// <summary>
	/// Trusts the server's TmState first and the clock second. Both collecting states and UNKNOWN
	/// return before the timetable is consulted, so they win even while the clock lies inside a
	/// period. Only afterwards is the clock compared with the first slot and with
	/// PeriodStartDt/PeriodEndDt, and any TmState not handled by a branch falls through to
	/// FINALS_END.
	/// </summary>
	public static STATE GetStateServer() {
		DateTime now = Ws.WTTime.GetNowJST();
		if(work.TmState == CSDEF.TM.TM_STATE.QUALIFIERS_COLLECTING) {
			DateTime endQualifiersSchedule = work.QualifiersSchedule.EndDt;
			DateTime startFinalSchedule = work.FinalsSchedule.StartDt;
			// Collecting between the end of qualifiers and the start of finals leads to finals.
			// Collecting at any other moment, such as between two qualifier days, is taken as
			// leading to more qualifiers.
			if(WSCCommon.IsWithinPeriod(endQualifiersSchedule, startFinalSchedule, now)) {
				return STATE.QUALIFIERS_COLLECTING_TO_FINALS;
			} else {
				return STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS;
			}
		} else if(work.TmState == CSDEF.TM.TM_STATE.FINALS_COLLECTING) {
			return STATE.FINALS_COLLECTING;
		} else if(work.TmState == CSDEF.TM.TM_STATE.UNKNOWN) {
			return STATE.NONE;
		} else
		//予選前
		if(now < GetDateQualifiersFirst()) {
			// This reads the timetable, building it on first use. It comes before the TmState
			// branches below, so any remaining state reports QUALIFIERS_BEFORE while the clock is
			// earlier than the first slot.
			return STATE.QUALIFIERS_BEFORE;
		} else if(work.TmState == CSDEF.TM.TM_STATE.QUALIFIERS) {
			//予選時間内
			if(WSCCommon.IsWithinPeriod(work.PeriodStartDt, work.PeriodEndDt, null)) {
				return STATE.QUALIFIERS_PERIOD;
			} else
			//当日取材日→予選開催前
			if(work.Period == 1) {
				// Here work.Period is 1 and the clock is outside that period's window, so the
				// day-change states are chosen. Any other period number gives
				// QUALIFIERS_PERIOD_INTERVAL.
				if(IsEve()) {
					return STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE;
				}	else {
					return STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT;
				}
			} else
			//次の予選開催待機
			{
				return STATE.QUALIFIERS_PERIOD_INTERVAL;
			}
		} else if(work.TmState == CSDEF.TM.TM_STATE.BEFORE_FINALS) {
			//当日取材日→決勝開催前
			if(IsEve()) {
				// BEFORE_FINALS never reports a period state; only the eve test decides between
				// the two finals day-change states.
				return STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE;
			} else {
				return STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT;
			}
		} else if(work.TmState == CSDEF.TM.TM_STATE.FINALS) {
			//決勝時間内
			if(WSCCommon.IsWithinPeriod(work.PeriodStartDt, work.PeriodEndDt, null)) {
				// In FINALS the current period's window decides. Outside that window the state
				// stays FINALS_PERIOD_INTERVAL, even after the last finals slot, until the server
				// changes TmState.
				return STATE.FINALS_PERIOD;
			} else
			//次の決勝開催待機
			{
				return STATE.FINALS_PERIOD_INTERVAL;
			}
		}
		//決勝終了結果確定
		return STATE.FINALS_END;
	}

	/// <summary>
	/// True when the clock is on the dateline's date but before its hour, or on an earlier date at
	/// an hour later than the dateline's. With a dateline at 05:00 on date D, 03:00 on D and 23:00
	/// on D-1 give true, while 03:00 on D-1 and 06:00 on D give false. Only whole hours are
	/// compared, so minutes are ignored.
	/// </summary>
	public static bool IsEve() {
		bool ret = false;
		DateTime now  = Ws.WTTime.GetNowJST();
		DateTime nextDate = Ws.WorkData.Work.Systems.NextDatelineDt;
		if((now.Date == nextDate.Date && now.Hour < nextDate.Hour) || (now.Date < nextDate.Date && nextDate.Hour < now.Hour)) {
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Forwards the user's tournament push option, the enabled flag and the start and end times to
	/// OptionPushDataManager.runPushTm. The tournament timetable is not read here.
	/// </summary>
	public static void SetLocalPushNotification() {
		Ws.WorkData.User.OptionWork option = Ws.WorkData.Work.User.Option;
		OptionPushDataManager.runPushTm(option.PushTm, option.PushTimeEnabled, option.PushTimeStart, option.PushTimeEnd);
	}

	/// <summary>
	/// Returns QualifiersBorderRank from the master row for the given day of the current
	/// tournament, or 0 when no row has that day. With repeated days, the stable sort keeps master
	/// order, so the first such row wins.
	/// </summary>
	public static uint GetBorderRank(uint dayTarget) {
		uint border = 0;
		var masterT = Ws.MasterData.TmDaily.Where(ms => ms.TmId == work.TmId && ms.TmNo == work.TmNo).OrderBy(ms => ms.Day);
		foreach(var master in masterT) {
			if(dayTarget == master.Day) {
				border = master.QualifiersBorderRank;
				break;
			}
		}
		return border;
	}

	/// <summary>
	/// Requires the user to be entered and the server state to be a running period. In finals the
	/// user must also be a finalist. Interval, collecting and end states all give false.
	/// </summary>
	public static bool CanMatch() {
		STATE state = GetStateServer();
		bool ret = false;
		if(work.User.Entered) {
			switch(state) {
				case STATE.QUALIFIERS_PERIOD:
					ret = true;
					break;
				case STATE.FINALS_PERIOD:
					if(work.User.IsFinalist) {
						ret = true;
					}
					break;
			}
		}
		return ret;
	}

	/// <summary>
	/// Each coin builder returns either an empty list or one tier holding a single STORE_COIN
	/// reward whose amount comes from a MasterTm column. A missing master row or a zero amount
	/// gives the empty list. Only the first master row matching TmId and TmNo is read.
	/// </summary>
	public static System.Collections.Generic.List<RewardInfo> GetRewardQualifiersMatchPlay() {
		Ws.MasterTm master = Ws.MasterData.Tm.Where(ms => ms.TmId == work.TmId && ms.TmNo == work.TmNo).FirstOrDefault();
		List<RewardInfo> list = new List<RewardInfo>();
		if(master != null && master.QualifiersMatchPlayCoins > 0) {
			list.Add(new RewardInfo() {
				type = TYPE_REWARD.QUALIFIERS_MATCH_PLAY,
				list = new System.Collections.Generic.List<Reward>() {
					new Reward() {
						category1 = CSDEF.REWARD.CATE.STORE_COIN,
						category2 = 5,
						category3 = 0,
						num = master.QualifiersMatchPlayCoins,
						option = 0,
					},
				},
			});
		}
		return list;
	}

	public static System.Collections.Generic.List<RewardInfo> GetRewardQualifiersMatchWin() {
		Ws.MasterTm master = Ws.MasterData.Tm.Where(ms => ms.TmId == work.TmId && ms.TmNo == work.TmNo).FirstOrDefault();
		List<RewardInfo> list = new List<RewardInfo>();
		if(master != null && master.QualifiersMatchWinCoins > 0) {
			list.Add(new RewardInfo() {
				type = TYPE_REWARD.QUALIFIERS_MATCH_WIN,
				list = new System.Collections.Generic.List<Reward>() {
					new Reward() {
						category1 = CSDEF.REWARD.CATE.STORE_COIN,
						category2 = 5,
						category3 = 0,
						num = master.QualifiersMatchWinCoins,
						option = 0,
					},
				},
			});
		}
		return list;
	}

	public static System.Collections.Generic.List<RewardInfo> GetRewardReachFinals() {
		Ws.MasterTm master = Ws.MasterData.Tm.Where(ms => ms.TmId == work.TmId && ms.TmNo == work.TmNo).FirstOrDefault();
		List<RewardInfo> list = new List<RewardInfo>();
		if(master != null && master.ReachFinalsCoins > 0) {
			list.Add(new RewardInfo() {
				type = TYPE_REWARD.REACH_FINALS,
				list = new System.Collections.Generic.List<Reward>() {
					new Reward() {
						category1 = CSDEF.REWARD.CATE.STORE_COIN,
						category2 = 5,
						category3 = 0,
						num = master.ReachFinalsCoins,
						option = 0,
					},
				},
			});
		}
		return list;
	}

	public static System.Collections.Generic.List<RewardInfo> GetRewardFinalsMatchPlay() {
		Ws.MasterTm master = Ws.MasterData.Tm.Where(ms => ms.TmId == work.TmId && ms.TmNo == work.TmNo).FirstOrDefault();
		List<RewardInfo> list = new List<RewardInfo>();
		if(master != null && master.FinalsMatchPlayCoins > 0) {
			list.Add(new RewardInfo() {
				type = TYPE_REWARD.FINALS_MATCH_PLAY,
				list = new System.Collections.Generic.List<Reward>() {
					new Reward() {
						category1 = CSDEF.REWARD.CATE.STORE_COIN,
						category2 = 5,
						category3 = 0,
						num = master.FinalsMatchPlayCoins,
						option = 0,
					},
				},
			});
		}
		return list;
	}

	public static System.Collections.Generic.List<RewardInfo> GetRewardFinalsMatchWin() {
		Ws.MasterTm master = Ws.MasterData.Tm.Where(ms => ms.TmId == work.TmId && ms.TmNo == work.TmNo).FirstOrDefault();
		List<RewardInfo> list = new List<RewardInfo>();
		if(master != null && master.FinalsMatchWinCoins > 0) {
			list.Add(new RewardInfo() {
				type = TYPE_REWARD.FINALS_MATCH_WIN,
				list = new System.Collections.Generic.List<Reward>() {
					new Reward() {
						category1 = CSDEF.REWARD.CATE.STORE_COIN,
						category2 = 5,
						category3 = 0,
						num = master.FinalsMatchWinCoins,
						option = 0,
					},
				},
			});
		}
		return list;
	}

	/// <summary>
	/// Groups the master rows of FinalsRankingRewardGroupId, sorted by RewardRangeStart with ties
	/// kept in master order, into one RewardInfo per rank range. A row starts a new tier only when
	/// both its start and its end differ from the current tier's; otherwise it joins that tier.
	/// Rows (1,1), (1,1), (2,3) give two tiers holding two rewards and one reward, and a row (1,2)
	/// directly after (1,1) joins the 1-1 tier.
	/// </summary>
	public static System.Collections.Generic.List<RewardInfo> GetRewardFinalsRank() {
		System.Collections.Generic.List<RewardInfo> list = new System.Collections.Generic.List<RewardInfo>();
		Ws.MasterTm master = Ws.MasterData.Tm.Where(ms => ms.TmId == work.TmId && ms.TmNo == work.TmNo).FirstOrDefault();
		if(master != null) {
			var masterReward = Ws.MasterData.Reward.Where(ms => ms.RewardGroupId == master.FinalsRankingRewardGroupId).OrderBy(ms => ms.RewardRangeStart);
			uint rangeStart = 0;
			uint rangeEnd = 0;
			int index = -1;
			foreach(var reward in masterReward) {
				// The trackers start at 0, so the first row opens a tier only when its start and
				// end are both nonzero. Otherwise index is still -1 when list[index] is read, and
				// ArgumentOutOfRangeException is thrown.
				if(rangeStart != reward.RewardRangeStart && rangeEnd != reward.RewardRangeEnd) {
					index++;
					rangeStart = reward.RewardRangeStart;
					rangeEnd = reward.RewardRangeEnd;
					list.Add(new RewardInfo() {
						type = TYPE_REWARD.FINALS_RANK,
						rangeStart = reward.RewardRangeStart,
						rangeEnd = reward.RewardRangeEnd,
						list = new System.Collections.Generic.List<Reward>(),
					});
				}
				list[index].list.Add(new Reward() {
					category1 = reward.RewardCat1Id,
					category2 = reward.RewardCat2Id,
					category3 = reward.RewardCat3Id,
					num = reward.RewardNum,
					option = reward.OptValue1,
				});
			}
		}
		return list;
	}

	/// <summary>
	/// Groups the DailyTotalEpHiScoresRewardGroupId rows by RewardRangeStart alone. Each distinct
	/// start becomes one tier whose rangeEnd comes from its first row, so rows (1,1), (2,5), (2,5)
	/// give tiers 1-1 and 2-5 with one and two rewards. A first row with start 0 leaves index at -1
	/// for the add below.
	/// </summary>
	public static System.Collections.Generic.List<RewardInfo> GetRewardDailyHighScore() {
		System.Collections.Generic.List<RewardInfo> list = new System.Collections.Generic.List<RewardInfo>();
		Ws.MasterTm master = Ws.MasterData.Tm.Where(ms => ms.TmId == work.TmId && ms.TmNo == work.TmNo).FirstOrDefault();
		if(master != null) {
			var masterReward = Ws.MasterData.Reward.Where(ms => ms.RewardGroupId == master.DailyTotalEpHiScoresRewardGroupId).OrderBy(ms => ms.RewardRangeStart);
			uint rangeStart = 0;
			int index = -1;
			foreach(var reward in masterReward) {
				if(rangeStart != reward.RewardRangeStart) {
					index++;
					rangeStart = reward.RewardRangeStart;
					list.Add(new RewardInfo() {
						type = TYPE_REWARD.DAILY_HIGH_SCORE,
						rangeStart = reward.RewardRangeStart,
						rangeEnd = reward.RewardRangeEnd,
						list = new System.Collections.Generic.List<Reward>(),
					});
				}
				list[index].list.Add(new Reward() {
					category1 = reward.RewardCat1Id,
					category2 = reward.RewardCat2Id,
					category3 = reward.RewardCat3Id,
					num = reward.RewardNum,
					option = reward.OptValue1,
				});
			}
		}
		return list;
	}

	/// <summary>
	/// Same two-field grouping as GetRewardFinalsRank, applied to the rows of
	/// FollowerRewardGroupId.
	/// </summary>
	public static System.Collections.Generic.List<RewardInfo> GetRewardFollower() {
		System.Collections.Generic.List<RewardInfo> list = new System.Collections.Generic.List<RewardInfo>();
		Ws.MasterTm master = Ws.MasterData.Tm.Where(ms => ms.TmId == work.TmId && ms.TmNo == work.TmNo).FirstOrDefault();
		if(master != null) {
			var masterReward = Ws.MasterData.Reward.Where(ms => ms.RewardGroupId == master.FollowerRewardGroupId).OrderBy(ms => ms.RewardRangeStart);
			uint rangeStart = 0;
			uint rangeEnd = 0;
			int index = -1;
			foreach(var reward in masterReward) {
				if(rangeStart != reward.RewardRangeStart && rangeEnd != reward.RewardRangeEnd) {
					index++;
					rangeStart = reward.RewardRangeStart;
					rangeEnd = reward.RewardRangeEnd;
					list.Add(new RewardInfo() {
						type = TYPE_REWARD.FOLLOWER,
						rangeStart = reward.RewardRangeStart,
						rangeEnd = reward.RewardRangeEnd,
						list = new System.Collections.Generic.List<Reward>(),
					});
				}
				list[index].list.Add(new Reward() {
					category1 = reward.RewardCat1Id,
					category2 = reward.RewardCat2Id,
					category3 = reward.RewardCat3Id,
					num = reward.RewardNum,
					option = reward.OptValue1,
				});
			}
		}
		return list;
	}

	/// <summary>
	/// Groups by range start like GetRewardDailyHighScore, but takes the group id from the
	/// tournament work data instead of MasterTm. No master row is needed, and a group id with no
	/// rows gives an empty list.
	/// </summary>
	public static System.Collections.Generic.List<RewardInfo> GetRewardEPHighScore() {
		System.Collections.Generic.List<RewardInfo> list = new System.Collections.Generic.List<RewardInfo>();
		var masterReward = Ws.MasterData.Reward.Where(ms => ms.RewardGroupId == work.BestEpHiScoreRewardGroupId).OrderBy(ms => ms.RewardRangeStart);
		uint rangeStart = 0;
		int index = -1;
		foreach(var reward in masterReward) {
			if(rangeStart != reward.RewardRangeStart) {
				index++;
				rangeStart = reward.RewardRangeStart;
				list.Add(new RewardInfo() {
					type = TYPE_REWARD.EP_HIGH_SCORE,
					rangeStart = reward.RewardRangeStart,
					rangeEnd = reward.RewardRangeEnd,
					list = new System.Collections.Generic.List<Reward>(),
				});
			}
			list[index].list.Add(new Reward() {
				category1 = reward.RewardCat1Id,
				category2 = reward.RewardCat2Id,
				category3 = reward.RewardCat3Id,
				num = reward.RewardNum,
				option = reward.OptValue1,
			});
		}
		return list;
	}


	/// <summary>
	/// Rank 1 maps to TROPHY, ranks 2 through 100 to SHIELD, and anything above 100 to MEDAL. Rank
	/// 0 also passes the rank &lt;= 100 test and gets SHIELD.
	/// </summary>
	public static Ws.TextureLoader.TrophyIconAgent.TYPE_ITEM GetTrophyIconTypeItem(uint TmId, uint TmNo, uint rank) {
		Ws.TextureLoader.TrophyIconAgent.TYPE_ITEM type = Ws.TextureLoader.TrophyIconAgent.TYPE_ITEM.MEDAL;
		if(rank == 1) {
			type = Ws.TextureLoader.TrophyIconAgent.TYPE_ITEM.TROPHY;
		} else if(rank <= 100) {
			type = Ws.TextureLoader.TrophyIconAgent.TYPE_ITEM.SHIELD;
		}
		return type;
	}

	/// <summary>
	/// Calls GameObject.SetActive only when activeInHierarchy differs from the request.
	/// activeInHierarchy is also false under an inactive parent, so asking for true on such an
	/// object still calls SetActive(true), and it stays hidden until the parent is shown.
	/// </summary>
	public static void SetActive(ref UnityEngine.GameObject obj, bool isActive) {
		if(isActive && obj.activeInHierarchy == false) {
			obj.SetActive(true);
		}
		if(isActive == false && obj.activeInHierarchy) {
			obj.SetActive(false);
		}
	}

	/// <summary>
	/// Decides whether the server's LastDailyResult should be displayed, using the server state and
	/// the local flags. A day qualifies only if it is earlier than work.Day, is not yet flagged as
	/// shown, has a positive rank, and was flagged as played by StartMatch. A user who reached the
	/// finals only gets days up to their qualifying day: with QualifiedFinalsDay 3, a result for
	/// day 2 passes and one for day 4 does not.
	/// </summary>
	public static bool NeedsDispDaysResult() {
		bool ret = false;
		LocalData localData = LoadLocalData();
		if(work.LastDailyResult.Exists()) {
			var ldrWork = work.LastDailyResult;
			switch(GetStateServer()) {
				case STATE.QUALIFIERS_PERIOD:
				case STATE.QUALIFIERS_PERIOD_INTERVAL:
				case STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:
				case STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:
				case STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_EVE:
				case STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
				case STATE.FINALS_PERIOD:
				case STATE.FINALS_PERIOD_INTERVAL:
					if(ldrWork.Day < work.Day && IsDispDayResultLocalData(ldrWork.Day) == false && ldrWork.Rank > 0 && IsEnterDayMatchLocalData(ldrWork.Day)) {
						if(work.User.QualifiedFinalsDay <= 0) {
							ret = true;
						}
						if(0 < work.User.QualifiedFinalsDay && ldrWork.Day <= work.User.QualifiedFinalsDay) {
							ret = true;
						}
					}
					break;
				// After the finals end, only finalists qualify, and only for the first finals day.
				// That check needs GetListDayFinal to return at least one day.
				case STATE.FINALS_END:
					//終了アプリを起動した場合
					if(work.User.IsFinalist) {
						//決勝進出者で対戦してる場合
						if(IsDispDayResultLocalData(ldrWork.Day) == false && ldrWork.Day == GetListDayFinal()[0] && ldrWork.Rank > 0 && IsEnterDayMatchLocalData(ldrWork.Day)) {
							ret = true;
						}
					}
					break;
			}
		}
		return ret;
	}

	/// <summary>
	/// True only in FINALS_END while the champion flag for this TmId/TmNo is unset;
	/// SaveDispChamp(true) turns it off.
	/// </summary>
	public static bool NeedsDispChamp() {
		bool ret = false;
		switch(GetStateServer()) {
			case STATE.FINALS_END:
				if(IsDispChampLocalData() == false) {
					ret = true;
				}
				break;
		}
		return ret;
	}

	/// <summary>
	/// Loads the whole LocalData, creates any missing TmId, TmNo or day level, sets the flag for
	/// the given day of the current tournament, and writes everything back. Each call is a full
	/// load and save. StartMatch sets the flag to true when a match starts.
	/// </summary>
	public static void SaveEnterDayMatch(uint day, bool flag) {
		LocalData localData = LoadLocalData();
		// Replaces a null map, such as one from a loaded object that lacks it, before the lookups
		// below descend into it.
		if(localData.isEnterDayMatch == null) {
			localData.isEnterDayMatch = new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, bool>>>();
		}
		if(localData.isEnterDayMatch.ContainsKey(work.TmId) == false) {
			localData.isEnterDayMatch.Add(work.TmId, new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, bool>>());
		}
		if(localData.isEnterDayMatch[work.TmId].ContainsKey(work.TmNo) == false) {
			localData.isEnterDayMatch[work.TmId].Add(work.TmNo, new System.Collections.Generic.Dictionary<uint, bool>());
		}
		if(localData.isEnterDayMatch[work.TmId][work.TmNo].ContainsKey(day) == false) {
			localData.isEnterDayMatch[work.TmId][work.TmNo].Add(day, false);
		}
		localData.isEnterDayMatch[work.TmId][work.TmNo][day] = flag;
		SaveLocalData(localData);
	}

	/// <summary>
	/// Same load, create-levels, set and save sequence as SaveEnterDayMatch, applied to the
	/// shown-result flag of one day.
	/// </summary>
	public static void SaveDispDayResult(uint day, bool flag) {
		LocalData localData = LoadLocalData();
		if(localData.isDispDayResult == null) {
			localData.isDispDayResult = new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, bool>>>();
		}
		if(localData.isDispDayResult.ContainsKey(work.TmId) == false) {
			localData.isDispDayResult.Add(work.TmId, new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, bool>>());
		}
		if(localData.isDispDayResult[work.TmId].ContainsKey(work.TmNo) == false) {
			localData.isDispDayResult[work.TmId].Add(work.TmNo, new System.Collections.Generic.Dictionary<uint, bool>());
		}
		if(localData.isDispDayResult[work.TmId][work.TmNo].ContainsKey(day) == false) {
			localData.isDispDayResult[work.TmId][work.TmNo].Add(day, false);
		}
		localData.isDispDayResult[work.TmId][work.TmNo][day] = flag;
		SaveLocalData(localData);
	}

	/// <summary>
	/// Same sequence with only the TmId and TmNo levels, since the champion flag is one value per
	/// tournament.
	/// </summary>
	public static void SaveDispChamp(bool flag) {
		LocalData localData = LoadLocalData();
		if(localData.isDispChamp == null) {
			localData.isDispChamp = new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, bool>>();
		}
		if(localData.isDispChamp.ContainsKey(work.TmId) == false) {
			localData.isDispChamp.Add(work.TmId, new System.Collections.Generic.Dictionary<uint, bool>());
		}
		if(localData.isDispChamp[work.TmId].ContainsKey(work.TmNo) == false) {
			localData.isDispChamp[work.TmId].Add(work.TmNo, false);
		}
		localData.isDispChamp[work.TmId][work.TmNo] = flag;
		SaveLocalData(localData);
	}

	/// <summary>
	/// Falls back to a new LocalData when nothing is stored, so callers get non-null top-level maps
	/// on a first run. The fallback object is written only when a Save method passes it on.
	/// </summary>
	public static LocalData LoadLocalData() {
		LocalData localData = Ws.LocalSaveData.LoadTmData();
		if(localData == null) {
			localData = new LocalData();
		}
		return localData;
	}

	public static void SaveLocalData(LocalData data) {
		Ws.LocalSaveData.SaveTmData(data);
	}

	/// <summary>
	/// Clears both day flags for every qualifier and finals day of the current tournament, then
	/// clears the champion flag. Other tournaments' entries are left as they are. Each inner call
	/// loads and saves separately, so 3 qualifier days and 2 finals days cost 2×3 + 2×2 + 1 = 11
	/// load-and-save pairs.
	/// </summary>
	public static void ResetLocalData() {
		foreach(var day in GetListDayQualifiers()) {
			SaveDispDayResult(day, false);
			SaveEnterDayMatch(day, false);
		}
		foreach(var day in GetListDayFinal()) {
			SaveDispDayResult(day, false);
			SaveEnterDayMatch(day, false);
		}
		SaveDispChamp(false);
	}

	/// <summary>
	/// Missing tournament, number or day entries read as false, the same value a reset writes.
	/// </summary>
	public static bool IsDispDayResultLocalData(uint day) {
		LocalData localData = LoadLocalData();
		if(localData.isDispDayResult.ContainsKey(work.TmId) && localData.isDispDayResult[work.TmId].ContainsKey(work.TmNo) && localData.isDispDayResult[work.TmId][work.TmNo].ContainsKey(day)) {
			return localData.isDispDayResult[work.TmId][work.TmNo][day];
		}
		return false;
	}

	/// <summary>
	/// Same lookup on the played-match flags; a day reads false until StartMatch records a match
	/// for it.
	/// </summary>
	public static bool IsEnterDayMatchLocalData(uint day) {
		LocalData localData = LoadLocalData();
		if(localData.isEnterDayMatch.ContainsKey(work.TmId) && localData.isEnterDayMatch[work.TmId].ContainsKey(work.TmNo) && localData.isEnterDayMatch[work.TmId][work.TmNo].ContainsKey(day)) {
			return localData.isEnterDayMatch[work.TmId][work.TmNo][day];
		}
		return false;
	}

	/// <summary>
	/// One flag per TmId and TmNo; it reads false when never saved.
	/// </summary>
	public static bool IsDispChampLocalData() {
		LocalData localData = LoadLocalData();
		if(localData.isDispChamp.ContainsKey(work.TmId) && localData.isDispChamp[work.TmId].ContainsKey(work.TmNo)) {
			return localData.isDispChamp[work.TmId][work.TmNo];
		}
		return false;
	}
	public static uint GetBp() {
		uint bp = work.User.ConsumeBp;
		return bp;
	}
	/// <summary>
	/// Values 1, 2 and 3 each pick a fixed color. Any other value, including 0, keeps the initial
	/// color, which is the same as case 3.
	/// </summary>
	public static UnityEngine.Color GetBpTextColor() {
		var color = new UnityEngine.Color( 1.00f, 1.00f, 1.00f, 1.00f);
		switch(GetBp()) {
			case 1: color = new UnityEngine.Color( 0.00f, 0.7647059f, 1.00f, 1.00f); break;
			case 2: color = new UnityEngine.Color( 0.00f, 1.00f, 0.00f, 1.00f); break;
			case 3: color = new UnityEngine.Color( 1.00f, 1.00f, 1.00f, 1.00f); break;
		}
		return color;
	}

	/// <summary>
	/// Open only to users not yet entered, and only while the server state is before or within
	/// qualifiers, including collecting between qualifier days. Collecting toward finals and every
	/// later state close entry.
	/// </summary>
	public static bool CanEntry() {
		STATE state = GetStateServer();
		bool ret = false;
		if(work.User.Entered == false) {
			switch(state) {
				case STATE.QUALIFIERS_BEFORE:
				case STATE.QUALIFIERS_PERIOD:
				case STATE.QUALIFIERS_PERIOD_INTERVAL:
				case STATE.QUALIFIERS_COLLECTING_TO_QUALIFIERS:
				case STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_EVE:
				case STATE.QUALIFIERS_DAY_INTERVAL_TO_QUALIFIERS_CURRENT:
					ret = true;
					break;
			}
		}
		return ret;
	}

	/// <summary>
	/// Level gate that refuses levels below 5. ShowDialogLevelLimit inserts the same number 5 into
	/// its message, so both must change together.
	/// </summary>
	public static bool CanEnter() {
		bool canEnter = true;
		if(Ws.WorkData.Work.User.Level < 5) {
			canEnter = false;
		}
		return canEnter;
	}

	/// <summary>
	/// Looks up the gacha entry for a level, using the level cast to ulong as the key. A level with
	/// no entry returns null.
	/// </summary>
	public static Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork GetGachaInfo(CSDEF.TM.GACHA_LEVEL level) {
		Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork info = null;
		if(work.GachaInfos.ContainsKey((ulong)level) == true) {
			info = work.GachaInfos[(ulong)level];
		}
		return info;
	}

	public static Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork GetGachaInfoNow() {
		return GetGachaInfo(work.User.CurrentGachaLevel);
	}

	/// <summary>
	/// Returns the first entry, in GachaInfos enumeration order, whose Level is higher than the
	/// current one. That is the next level only if entries enumerate in ascending level order. The
	/// result is null when the current level has no entry or no entry is higher.
	/// </summary>
	public static Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork GetGachaInfoNext() {
		Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork info = null;
		Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork now = GetGachaInfoNow();
		if(now != null) {
			foreach(var g in work.GachaInfos) {
				if((uint)now.Level < (uint)g.Level) {
					info = g;
					break;
				}
			}
		}
		return info;
	}

	/// <summary>
	/// Coroutine that runs the whole match entry: level gate, client-state check, EnterMatch calls
	/// that honour the server's retry time, then polling until a match starts or fails. The
	/// callback receives a new CommandResult only when the match starts; otherwise it receives null
	/// with a scene name and action that stay empty and None unless a branch sets them. Closing the
	/// matching dialog at any stage ends the coroutine, and CancelMatch is sent once the entry has
	/// been made.
	/// </summary>
	public static System.Collections.IEnumerator StartMatch(uint deckId, CSDEF.UNIFORM.SIDE uniformSide, System.Action<Ws.Net.CommandResult, string, Ws.SceneManager.Action> callback) {

		string errorSceneName = string.Empty;
		Ws.SceneManager.Action errorSceneAction = Ws.SceneManager.Action.None;

		// Fails before any dialog is shown, sending the caller to MTHome with Follow.
		if(CanEnter() == false) {
			//本来ならありえない
			errorSceneName = "MTHome";
			errorSceneAction = Ws.SceneManager.Action.Follow;
			callback(null, errorSceneName, errorSceneAction);
			yield break;
		}

		//マッチング待機表示
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialogTMMatching(true);
		// Waits for the dialog to finish loading. If the user has already closed it, the caller is
		// told with no result and no scene change.
		yield return new UnityEngine.WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsLoading());
		if(SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActiveDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogMatching) == false) {
			//待機ダイアログを閉じたら
			callback(null, errorSceneName, errorSceneAction);
			yield break;
		}

		// The client clock is checked here, not the server state. Outside a qualifier or finals
		// period, the dialog is closed, the expired message is shown and awaited, and the caller
		// is sent to TMTop.
		STATE stateClient = GetStateClient();
		if(stateClient != STATE.QUALIFIERS_PERIOD && stateClient != STATE.FINALS_PERIOD) {
			//不正な状態なら
			yield return SingletonMonoBehaviour<Ws.DialogManager>.Instance.CloseDialogDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogMatching, false);
			yield return new UnityEngine.WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActiveDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogMatching) == true);
			errorSceneName = "TMTop";
			errorSceneAction = Ws.SceneManager.Action.Follow;
			SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(Ws.TextResources.GetText("_ERROR_DIALOG__MSG_700_EXPIRED"), Ws.DialogManager.TemplateType.OkOnly, Ws.TextResources.GetText(TMDataManager.TXT_TM__00032), null, 0, 100, Ws.DialogManager.SizeType.Small, null, null, new MessageDialog.Option(MessageDialog.Option.Default) { isTournament = true });
			yield return new UnityEngine.WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive() == true);
			callback(null, errorSceneName, errorSceneAction);
			yield break;
		}

		//トーナメント突入
		bool isEnter = false;
		bool isBusyEnterMatch = true;
		// Entry loop that leaves when the dialog closes, or after an EnterMatch response that does
		// not ask for a later retry. While an earlier response's NextEntryAvailableDt is still
		// ahead of the clock, each pass waits one second instead of calling the API again.
		while(isBusyEnterMatch) {
			//応答中も待機ダイアログを閉じたら
			if(SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActiveDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogMatching) == false) {
				isBusyEnterMatch = false;
				break;
			}
			//突入APIを連打しない
			if(Ws.WorkData.Work.Result.Mode.Tm.EnterMatch.Exists()) {
				if(Ws.WorkData.Work.Result.Mode.Tm.EnterMatch.NextEntryAvailableDt.CompareTo(Ws.WTTime.GetNowJST()) > 0) {
					yield return new UnityEngine.WaitForSeconds(1f);
					continue;
				}
			}
			yield return TMApiManager.GetInstance().EnterMatch(deckId, uniformSide);
			if(Ws.WorkData.Work.Result.Mode.Tm.EnterMatch.Exists()) {
				//他の要因も考えられるため、先に待機時間を見る
				if(Ws.WorkData.Work.Result.Mode.Tm.EnterMatch.NextEntryAvailableDt.CompareTo(Ws.WTTime.GetNowJST()) > 0) {
					// A response that sets the retry time in the future sends the loop back to the
					// top, where the check above waits until that time passes before calling
					// again.
					continue;
				}
			}

			// Any other response, including one that leaves no EnterMatch result, counts as
			// entered, which later decides whether CancelMatch is sent.
			isEnter = true;
			isBusyEnterMatch = false;
			break;
		}
		// One frame passes before the dialog is checked again. A close seen here sends CancelMatch
		// only when the entry was counted as made.
		yield return null;
		//突入待機中も待機ダイアログを閉じたら
		if(SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActiveDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogMatching) == false) {
			if(isEnter) {
				yield return TMApiManager.GetInstance().CancelMatch();
			}
			callback(null, errorSceneName, errorSceneAction);
			yield break;
		}

		//ポーリング待機
		bool isError = false;
		bool isStart = false;
		bool isBusyPolling = true;
		// Each pass adds frame times until PollingIntervalSec is exceeded, calls Polling once,
		// then checks failure, a started match and the dialog, in that order. The timer restarts
		// at 0 each pass, so an interval of 2 seconds at 60 frames per second means about 120
		// frames per call.
		while(isBusyPolling) {
			//MasterData.TmConstraintsのPollingIntervalの間隔でAPIを実行する
			bool isInterval = true;
			float time = 0;
			while(isInterval) {
				//インターバル時間を計測し一定時間になったらAPI実行
				time += UnityEngine.Time.deltaTime;
				if(time > (float)Ws.WorkData.Work.Mode.Tm.PollingIntervalSec) {
					yield return TMApiManager.GetInstance().Polling(() => { });
					isInterval = false;
					break;
				}
				//インターバル中も待機ダイアログを閉じたら
				if(SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActiveDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogMatching) == false) {
					// A close during the wait leaves the interval without calling Polling, so the
					// checks after this loop read the results left by earlier calls.
					isInterval = false;
					break;
				}
				yield return null;
			}
			// Failure is checked before a started match, so a state that reports both is handled
			// as a failure.
			if(Ws.WorkData.Work.Result.Mode.Tm.Polling.IsMatchingFailed) {
				isBusyPolling = false;
				isError = true;
				break;
			}
			//マッチング開始したら
			if(Ws.WorkData.Work.Result.StartMatch.Exists()) {
				isBusyPolling = false;
				isStart = true;
				break;
			}
			//ポーリング中も待機ダイアログを閉じたら
			if(SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActiveDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogMatching) == false) {
				isBusyPolling = false;
				break;
			}
		}

		// On start, the dialog is closed and awaited before work.Day is flagged as played, a flag
		// NeedsDispDaysResult later requires.
		if(isStart) {
			//戦闘開始
			yield return SingletonMonoBehaviour<Ws.DialogManager>.Instance.CloseDialogDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogMatching, false);
			yield return new UnityEngine.WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActiveDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogMatching) == true);
			SaveEnterDayMatch(work.Day, true);
			callback(new Ws.Net.CommandResult(), errorSceneName, errorSceneAction);
		} else {
			//何かあった場合
			if(isError) {
				//何らかの理由によりエラー（セキュリティコード付き）
				yield return SingletonMonoBehaviour<Ws.DialogManager>.Instance.CloseDialogDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogMatching, false);
				yield return new UnityEngine.WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActiveDeplicate(Ws.DialogManager.TYPE_DEPLICATE.TMDialogMatching) == true);
				// After a failure the server state decides. Still inside a period, the
				// TXT_TM__00138 message is shown and the caller stays. Otherwise the expired
				// message is shown and the caller is sent to TMTop.
				STATE stateServer = GetStateServer();
				if(stateServer == STATE.QUALIFIERS_PERIOD || stateServer == STATE.FINALS_PERIOD) {
					//トーナメント期間内の場合
					SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(Ws.TextResources.GetText(TMDataManager.TXT_TM__00138), Ws.DialogManager.TemplateType.OkOnly, Ws.TextResources.GetText(TMDataManager.TXT_TM__00032), null, 0, 100, Ws.DialogManager.SizeType.Small, null, null, new MessageDialog.Option(MessageDialog.Option.Default) { isTournament = true });
					yield return new UnityEngine.WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive() == true);
				} else {
					//不正な状態なら
					errorSceneName = "TMTop";
					errorSceneAction = Ws.SceneManager.Action.Follow;
					SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(Ws.TextResources.GetText("_ERROR_DIALOG__MSG_700_EXPIRED"), Ws.DialogManager.TemplateType.OkOnly, Ws.TextResources.GetText(TMDataManager.TXT_TM__00032), null, 0, 100, Ws.DialogManager.SizeType.Small, null, null, new MessageDialog.Option(MessageDialog.Option.Default) { isTournament = true });
					yield return new UnityEngine.WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive() == true);
				}
			} else {
				//コミュニケーションエラー、プレイヤーがあきらめた場合
				yield return TMApiManager.GetInstance().CancelMatch();
			}
			// Both failure paths and the give-up path end here with no result. Only the give-up
			// path, where neither failure nor start was seen, sends CancelMatch.
			callback(null, errorSceneName, errorSceneAction);
			yield break;
		}
	}

	/// <summary>
	/// True before release, when any loaded tournament is UNKNOWN or BEFORE_QUALIFIERS, or when the
	/// tournament with TmId 1 and TmNo 1 is at day 1 period 1 with the clock before that period's
	/// start. Otherwise it is false, including after release when Taikais does not exist.
	/// </summary>
	public static bool IsCommingSoon() {
		//release時間前
		if(Ws.WorkData.Work.Mode.Tm.isReleased == false) {
			return true;
		}
		if(Ws.WorkData.Work.Mode.Tm.Taikais.Exists()) {
			foreach(var t in Ws.WorkData.Work.Mode.Tm.Taikais) {
				if(t.TmState == CSDEF.TM.TM_STATE.UNKNOWN || t.TmState == CSDEF.TM.TM_STATE.BEFORE_QUALIFIERS || (	t.TmId == 1 && t.TmNo == 1 && t.Day == 1 && t.Period == 1 && Ws.WTTime.GetNowJST() < t.PeriodStartDt)) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Only entries with IsPreOpen set affect the result, and each one overwrites it, so the last
	/// such entry in enumeration order decides. That entry gives false while it is UNKNOWN,
	/// BEFORE_QUALIFIERS or before its first period starts, and true otherwise. Unlike
	/// IsCommingSoon, the day 1 period 1 test here applies to any TmId and TmNo.
	/// </summary>
	public static bool IsPreOpen() {
		bool ret = false;
		if(Ws.WorkData.Work.Mode.Tm.Taikais.Exists()) {
			foreach(var t in Ws.WorkData.Work.Mode.Tm.Taikais) {
				if(t.IsPreOpen) {
					if(t.TmState == CSDEF.TM.TM_STATE.UNKNOWN || t.TmState == CSDEF.TM.TM_STATE.BEFORE_QUALIFIERS || (t.Day == 1 && t.Period == 1 && Ws.WTTime.GetNowJST() < t.PeriodStartDt)) {
						ret = false;
					} else {
						ret = true;
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// False before release, or when the first entry meeting either rule is found: the TmId 1 /
	/// TmNo 1 tournament in any state other than FINALS_RESULT_CONFIRMATION, or any tournament with
	/// IsPreOpen set. True when no entry meets either rule, including when Taikais does not exist.
	/// </summary>
	public static bool IsDispHistory() {
		//release時間前
		if(Ws.WorkData.Work.Mode.Tm.isReleased == false) {
			return false;
		}
		if(Ws.WorkData.Work.Mode.Tm.Taikais.Exists()) {
			foreach(var taikai in Ws.WorkData.Work.Mode.Tm.Taikais) {
				//物語編中は番外編履歴を非表示
				if(taikai.TmId == 1 && taikai.TmNo == 1 &&
					(	taikai.TmState != CSDEF.TM.TM_STATE.FINALS_RESULT_CONFIRMATION)) {
					return false;
				}
				//物語編終了後で番外編開催前は非表示
				if(taikai.IsPreOpen) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Does nothing when CanEnter passes. Otherwise it shows the TXT_TM__00345 message with the
	/// level 5 inserted through string.Format, then yields until the dialog closes, so a caller
	/// using yield return resumes only after dismissal.
	/// </summary>
	public static System.Collections.IEnumerator ShowDialogLevelLimit(bool isTournament) {
		if(CanEnter() == false) {
			SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(
					string.Format(Ws.TextResources.GetText(TMDataManager.TXT_TM__00345), 5),
					Ws.DialogManager.TemplateType.OkOnly,
					Ws.TextResources.GetText(TMDataManager.TXT_TM__00344),
					null, 0, 0, Ws.DialogManager.SizeType.Small, null, null,
					new MessageDialog.Option(MessageDialog.Option.Default) { isTournament = isTournament, leftalign = true });
			yield return new UnityEngine.WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive() == true);
		}
	}
}
