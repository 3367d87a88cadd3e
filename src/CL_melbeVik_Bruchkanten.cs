namespace aldenor.DGM
{
	using System;
	using aldenor.GEO;
	using aldenor.TG;

	public partial class CL_melbeVik
	{
		/// <summary>
		/// Wenn Bruchkanten keine Triangs (mehr) enthalten, werden sie geloescht
		/// </summary>
		/// <returns></returns>
		internal bool DelInBrksSegsOhneTriang()
		{
			int nInd1, nInd2;
			int kante, pkt;
			CL_melbeVik_Kante pclKante;

			for (int b = 0; b < m_clBrks.Count; b++)
			{
			breakbrk:
                CL_melbeVik_POLYGON brk = m_clBrks[b];
			
				for (int b1 = 0; b1 < brk.Count - 1; b1++)
				{
					nInd1 = brk[b1];
					nInd2 = brk[b1 + 1];

					if(nInd1 == -1 || nInd2 == -1)
					{
						continue;
					}

					kante = m_clPunkte.GetKante( nInd1, nInd2, out pkt );
					if(pkt == -1) continue;
				
					if( kante >= 0 )
					{
						pclKante = m_clPunkte[pkt].m_clKanten[kante];
						if(pclKante.m_clTriag1 == null && pclKante.m_eBruchkante != E_melbeVik_Poly.AUSSENRAND)
						{
							//gueltiges 2D-Bruchkante gefunden

							//Behandle Bruchkante
							m_clPunkte.ClearKantenTyp(nInd1, nInd2);
							SplitAllPolygone2P( nInd1, nInd2 );

							//andere Bruchkanten koennen bei der Einpassung an dieser Aenndert worden sein
							goto breakbrk;
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Punkte von Bruchkanten "hochsetzen"
		/// </summary>
		/// <param name="nInd1"></param>
		/// <param name="nInd2"></param>
		/// <param name="nInd3"></param>
		/// <returns></returns>
		public bool PunkteVonBruchkanten( int nInd1, int nInd2, int nInd3 )
		{
			int nAnzBrkPunkte;
			bool bResult;

			bResult  = PunktVonBruchkante( nInd1, E_melbeVik_CheckPoly.ALL, -1, out nAnzBrkPunkte );
			bResult |= PunktVonBruchkante( nInd2, E_melbeVik_CheckPoly.ALL, -1, out nAnzBrkPunkte ); 
			bResult |= PunktVonBruchkante( nInd3, E_melbeVik_CheckPoly.ALL, -1, out nAnzBrkPunkte ); 

			return bResult;
		}
		/// <summary>
		/// Aktualisiere die Bruchkanten nach Loeschen eines Triangs
		/// </summary>
		/// <param name="clDreieck"></param>
		/// <returns></returns>
		public bool UpdateBrksAndDelTriang(CL_melbeVik_TRIANG clDreieck)
		{
			E_melbeVik_Poly kant1, kant2, kant3;
			int d1 = clDreieck.m_lIndPkt1;
			int d2 = clDreieck.m_lIndPkt2;
			int d3 = clDreieck.m_lIndPkt3;

			int pt             = -1;
			int line           = -1;

			kant1 = Punkte.IsBruchkante( d1, d2 );
			kant2 = Punkte.IsBruchkante( d1, d3 );
			kant3 = Punkte.IsBruchkante( d2, d3 );

			//Wenn Bruchkanten ohne Dreieck daran entstanden sind, Bruchkanten loeschen, sonst wird spaeter versucht
			//das nicht exestierende Dreieck zu loeschen
			CL_melbeVik_Kante pclKante;
			if(kant1 != E_melbeVik_Poly.KEINE_KANTE && kant1 != E_melbeVik_Poly.AUSSENRAND )
			{
				line = m_clPunkte.GetKante( d1, d2, out pt );
				if(line >= 0)
				{
					pclKante = m_clPunkte[pt].m_clKanten[line];
					if(pclKante.m_clTriag2 == null)
					{
						m_clPunkte.ClearKantenTyp(d1, d2); // loesche Triangskante
						SplitAllPolygone2P(d1, d2); //aufloesen der Streifenverschneidung in Randpolygon und BruchkantenPolygonen
					}
				}
			}
			if(kant2 != E_melbeVik_Poly.KEINE_KANTE && kant2 != E_melbeVik_Poly.AUSSENRAND )
			{
				line = m_clPunkte.GetKante( d1, d3, out pt );
				if(line >= 0)
				{
					pclKante = m_clPunkte[pt].m_clKanten[line];
					if(pclKante.m_clTriag2 == null)
					{
						m_clPunkte.ClearKantenTyp(d1, d3); // loesche Triangskante
						SplitAllPolygone2P(d1, d3); //aufloesen der Streifenverschneidung in Randpolygon und BruchkantenPolygonen
					}
				}
			}
			if(kant3 != E_melbeVik_Poly.KEINE_KANTE && kant3 != E_melbeVik_Poly.AUSSENRAND )
			{
				line = m_clPunkte.GetKante( d2, d3, out pt );
				if(line >= 0)
				{
					pclKante = m_clPunkte[pt].m_clKanten[line];
					if(pclKante.m_clTriag2 == null)
					{
						m_clPunkte.ClearKantenTyp(d2, d3); // loesche Triangskante
						SplitAllPolygone2P(d2, d3); //aufloesen der Streifenverschneidung in Randpolygon und BruchkantenPolygonen
					}
				}
			}

			if((kant1 == E_melbeVik_Poly.AUSSENRAND) && (kant2 == E_melbeVik_Poly.AUSSENRAND) && (kant3 == E_melbeVik_Poly.AUSSENRAND))
			{ //komme ich denn ueberhaupt vor ?
				Punkte.ClearKantenTyp(d1, d2 ); // loesche Triangskante
				Punkte.ClearKantenTyp(d1, d3 ); // loesche Triangskante
				Punkte.ClearKantenTyp(d2, d3 ); // loesche Triangskante
				if(m_clDreieck.Count != 1)
					PurgeRand();
			}
			else if((kant1 == E_melbeVik_Poly.AUSSENRAND) && (kant2 == E_melbeVik_Poly.AUSSENRAND)) //Dreieck an Ecke: d1
			{
				Punkte.ClearKantenTyp(d1, d2 ); // loesche Triangskante
				Punkte.ClearKantenTyp(d1, d3 ); // loesche Triangskante
                if(kant3 != E_melbeVik_Poly.KEINE_KANTE)
                	SplitAllPolygone2P(d2, d3); //aufloesen der Streifenverschneidung in Randpolygon und BruchkantenPolygonen
				Punkte.SetKantenTyp(d2, d3, E_melbeVik_Poly.AUSSENRAND, false);                        
				if(m_clRand != null)                                                                 
					m_clRand.DeletePunkt(d1);                                                        
			}                                                                                        
			else if((kant2 == E_melbeVik_Poly.AUSSENRAND) && (kant3 == E_melbeVik_Poly.AUSSENRAND)) //Dreieck an Ecke: d3
			{
				Punkte.ClearKantenTyp(d1, d3 ); // loesche Triangskante
				Punkte.ClearKantenTyp(d2, d3 ); // loesche Triangskante
                if(kant1 != E_melbeVik_Poly.KEINE_KANTE)
				    SplitAllPolygone2P(d1, d2); //aufloesen der Streifenverschneidung in Randpolygon und BruchkantenPolygonen
				Punkte.SetKantenTyp(d1, d2, E_melbeVik_Poly.AUSSENRAND, false);
				if(m_clRand != null)
					m_clRand.DeletePunkt(d3 );
			}
			else if((kant1 == E_melbeVik_Poly.AUSSENRAND) && (kant3 == E_melbeVik_Poly.AUSSENRAND)) //Dreieck an Ecke: d2
			{
				Punkte.ClearKantenTyp(d1, d2 ); // loesche Triangskante
				Punkte.ClearKantenTyp(d2, d3 ); // loesche Triangskante
                if(kant2 != E_melbeVik_Poly.KEINE_KANTE)
                    SplitAllPolygone2P(d1, d3); //aufloesen der Streifenverschneidung in Randpolygon und BruchkantenPolygonen
				Punkte.SetKantenTyp(d1, d3, E_melbeVik_Poly.AUSSENRAND, false);
				if(m_clRand != null)
					m_clRand.DeletePunkt(d2 );
			}
			else if(kant1 == E_melbeVik_Poly.AUSSENRAND) //loesche Dreieck
			{
				Punkte.ClearKantenTyp(d1, d2 ); // loesche Triangskante
                if(kant2 != E_melbeVik_Poly.KEINE_KANTE)
				    SplitAllPolygone2P(d1, d3); //aufloesen der Streifenverschneidung in Randpolygon und BruchkantenPolygonen
                if(kant3 != E_melbeVik_Poly.KEINE_KANTE)
				    SplitAllPolygone2P(d2, d3); //aufloesen der Streifenverschneidung in Randpolygon und BruchkantenPolygonen
				Punkte.SetKantenTyp(d1, d3, E_melbeVik_Poly.AUSSENRAND, false);
				Punkte.SetKantenTyp(d2, d3, E_melbeVik_Poly.AUSSENRAND, false);
				m_clRand.AddPunkt( d3, d1, d2 );
			}
			else if(kant2 == E_melbeVik_Poly.AUSSENRAND) //loesche Dreieck
			{
				Punkte.ClearKantenTyp(d1, d3 ); // loesche Triangskante
                if(kant1 != E_melbeVik_Poly.KEINE_KANTE)
				    SplitAllPolygone2P(d1, d2); //aufloesen der Streifenverschneidung in Randpolygon und BruchkantenPolygonen
                if(kant3 != E_melbeVik_Poly.KEINE_KANTE)
				    SplitAllPolygone2P(d2, d3); //aufloesen der Streifenverschneidung in Randpolygon und BruchkantenPolygonen
				Punkte.SetKantenTyp(d1, d2, E_melbeVik_Poly.AUSSENRAND, false);
				Punkte.SetKantenTyp(d2, d3, E_melbeVik_Poly.AUSSENRAND, false);
				m_clRand.AddPunkt( d2, d1, d3 );
			}
			else if(kant3 == E_melbeVik_Poly.AUSSENRAND) //loesche Dreieck
			{
				Punkte.ClearKantenTyp(d2, d3 ); // loesche Triangskante
                if(kant1 != E_melbeVik_Poly.KEINE_KANTE)
				    SplitAllPolygone2P(d1, d2); //aufloesen der Streifenverschneidung in Randpolygon und BruchkantenPolygonen
                if(kant2 != E_melbeVik_Poly.KEINE_KANTE)
				    SplitAllPolygone2P(d1, d3); //aufloesen der Streifenverschneidung in Randpolygon und BruchkantenPolygonen
				Punkte.SetKantenTyp(d1, d2, E_melbeVik_Poly.AUSSENRAND, false);
				Punkte.SetKantenTyp(d1, d3, E_melbeVik_Poly.AUSSENRAND, false);
				m_clRand.AddPunkt( d1, d2, d3 ); 
			}
			m_clDreieck.DreieckLoeschen( clDreieck, Punkte );
			return true;
		}
		/// <summary>
		/// Aktualisiere die Bruchkanten nach Loeschen eines Triangs, Index wird uebergeben, alle Indices nachheriger Dreieck aendern sich
		/// </summary>
		/// <param name="lInd_Triang">Index des zu loeschenden Triangs</param>
		/// <returns></returns>
		public bool UpdateBrksAndDelTriang(int lInd_Triang)
		{
			CL_melbeVik_TRIANG clTriang = m_clDreieck[lInd_Triang];
	
			return UpdateBrksAndDelTriang(clTriang);
		}
		/// <summary>
		/// Pruefe, ob der Punkt im oder auf dem DGM Rand liegt
		/// </summary>
		/// <param name="Punkt"></param>
		/// <returns>true/false</returns>
		public bool IsPunktInOnDgmRand(Point3D Punkt)
		{
			bool bInON = false;
			if (m_clRand == null)
				return bInON;

			if (m_clRand.Count <= 2)
				return bInON;

			//Polygon generieren
			link_list_hdr list = this.CreateTGPoly2D(m_clRand);
			if(list == null)
			{
				this.ErrorMessage(34044, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR, null); // MISSING MEMORY
				return bInON;
			}
			if(CLgtcTG.tg_inonpolygon( Punkt, list ))
				bInON = true;

			DeleteTGPoly2D(list);
			return bInON;
		}
		/// <summary>
		/// Breche alle polygone mit den zwei Punkten: 'lIndPkt1' und 'lIndPkt2'
		/// und fuege ein neuen Punkt: 'lIndPktNeu' ein
		/// </summary>
		/// <param name="lIndPktNeu"></param>
		/// <param name="lIndPkt1"></param>
		/// <param name="lIndPkt2"></param>
		/// <returns></returns>
		internal bool AddPunktToAllPolygone2P(int lIndPktNeu, int lIndPkt1, int lIndPkt2)
		{
			if(lIndPktNeu == lIndPkt1 || lIndPktNeu == lIndPkt2)
				return true;
			
			bool bResult;

			//behandle Randpolygon
			if(m_clRand != null)
			{
				bResult = m_clRand.AddPunkt( lIndPktNeu, lIndPkt1, lIndPkt2);
				if(!bResult)
					return false;
			}

			//alle Bruchkantenpolygone
			for(int i = 0; i < m_clBrks.Count; i++)
			{
				bResult = m_clBrks[i].AddPunkt( lIndPktNeu, lIndPkt1, lIndPkt2);
				if(!bResult)
					return false;					
			}
			return true;
		}
		/// <summary>
		/// brechen des Bruchkantensegments, wird benutzt,
		/// wenn eine Bruchkante einen DGM Rand schneidet
		/// </summary>
		/// <param name="lPkt1"></param>
		/// <param name="lKante"></param>
		/// <param name="bIntPolDgm"></param>
		/// <param name="bIntPolAttribut"></param>
		/// <returns></returns>
		internal int BreakBrk(int lPkt1, int lKante, bool bIntPolDgm, bool bIntPolAttribut = false)
		{
			CL_melbeVik_Kante pclKante1, pclKante2;
			int lPkt2, lPkt3, lPkt4, iDreieckSave, dummy;
			E_melbeVik_Poly lBrkTyp;
			CL_melbeVik_TRIANG pclDreieckSave1, pclDreieckSave2;
			E_melbeVik_Poly TypSave;
			bool bRes;
			int iResult = 0;

			LINE_2D b1 = new LINE_2D();
			LINE_2D b2 = new LINE_2D();
			Point3D StPected = new Point3D();
			Point3D BrkPkt   = new Point3D();

			//holen der Koordinaten der Bruchkantenstuetzpunkte
			pclKante1 = m_clPunkte[lPkt1].m_clKanten[lKante];
			lPkt2 = pclKante1.m_lIndPkt2;
			TypSave = pclKante1.m_eBruchkante;

			b1.p1.Set( m_clPunkte[lPkt1].m_dKoord );
			b1.p2.Set( m_clPunkte[lPkt2].m_dKoord );
			if(m_clPunkte[lPkt1].m_dKoord.X > m_clPunkte[lPkt2].m_dKoord.X)
			{
				b1.p1.Set( m_clPunkte[lPkt2].m_dKoord );
				b1.p2.Set( m_clPunkte[lPkt1].m_dKoord );
			}
			else if(m_clPunkte[lPkt1].m_dKoord.X == m_clPunkte[lPkt2].m_dKoord.X)
			{
				if(m_clPunkte[lPkt1].m_dKoord.Y > m_clPunkte[lPkt2].m_dKoord.Y)
				{
					b1.p1.Set( m_clPunkte[lPkt2].m_dKoord );
					b1.p2.Set( m_clPunkte[lPkt1].m_dKoord );
				}
			}
			double min_brk1x = Math.Min(b1.p1.X,b1.p2.X);
			double min_brk1y;
			double min_brk2x = Math.Min(b1.p1.Y,b1.p2.Y);
			double min_brk2y;
			double max_brk1x = Math.Max(b1.p1.X,b1.p2.X);
			double max_brk1y;
			double max_brk2x = Math.Max(b1.p1.Y,b1.p2.Y);
			double max_brk2y;
			for (int i1 = 0; i1 < m_clPunkte.Count; i1++)
			{
				if(i1 == lPkt1 || i1 == lPkt2)
					continue;

				for (int j1 = 0; j1 < m_clPunkte[i1].AnzKanten; j1++)
				{
					pclKante2 = m_clPunkte[i1].m_clKanten[j1];
					if(pclKante2.m_clTriag1 == null)
						continue;

					lPkt3 = pclKante2.m_lIndPkt2;
					lBrkTyp = pclKante2.m_eBruchkante;
					if(lPkt3 == lPkt1 || lPkt3 == lPkt2)
						continue;

					//holen der Koordinaten der Bruchkantenstuetzpunkte
					b2.p1.Set( m_clPunkte[i1].m_dKoord );
					b2.p2.Set( m_clPunkte[lPkt3].m_dKoord );
					if(m_clPunkte[i1].m_dKoord.X > m_clPunkte[lPkt3].m_dKoord.X)
					{
						b2.p1.Set( m_clPunkte[lPkt3].m_dKoord );
						b2.p2.Set( m_clPunkte[i1].m_dKoord );
					}
					else if(m_clPunkte[i1].m_dKoord.X == m_clPunkte[lPkt3].m_dKoord.X)
					{
						if(m_clPunkte[i1].m_dKoord.Y > m_clPunkte[lPkt3].m_dKoord.Y)
						{
							b2.p1.Set( m_clPunkte[lPkt3].m_dKoord );
							b2.p2.Set( m_clPunkte[i1].m_dKoord );
						}
					}
					min_brk1y = Math.Min(b2.p1.X,b2.p2.X);
					min_brk2y = Math.Min(b2.p1.Y,b2.p2.Y);
					max_brk1y = Math.Max(b2.p1.X,b2.p2.X);
					max_brk2y = Math.Max(b2.p1.Y,b2.p2.Y);

					//BoundingBloecke testen
					if( min_brk1x > max_brk1y || max_brk1x < min_brk1y ||
						min_brk2x > max_brk2y || max_brk2x < min_brk2y)
						continue;

					//schneiden sich die linien ?
					bRes = CLgtcTG.intersect_ls_where(
							b1,              //IN line *s1 - test ls
							b2,              //IN line *s2 - check against this ls
							StPected,        //OUT point_3d *in_pt - intersektion pt
							ref iResult );    //OUT int *where -  == 0: intersection is in s2
				
					if(bRes)
					{
						if(iResult != 0) // Schnittpunkt nicht in der 2. Strecke, kein Eintrag 
							continue;

						BrkPkt.Set(StPected.X, StPected.Y, 0.0);

						// INTERPOLIEREN
						if(bIntPolDgm) // KEIN R_IP_DGM
							InterpoliereHoehe( BrkPkt, m_clPunkte[i1].m_dKoord, m_clPunkte[lPkt3].m_dKoord ); // interpolieren wegen Uebergang
						else
							InterpoliereHoehe( BrkPkt, m_clPunkte[lPkt1].m_dKoord, m_clPunkte[lPkt2].m_dKoord ); // interpolieren wegen Uebergang

						if(!m_clPunkte.PunktExistiert(BrkPkt, 0.0, out lPkt4)) // auch wenn sich verschiedene Bruchkanten schneiden
						{
							if(!m_clPunkte.AddNewPunkt( BrkPkt, null, out lPkt4))
								return 0;

							if (bIntPolAttribut)
							{ //Schnittpunkt an vorhandenes Dreieck anpassen
								double Attribut = 0.0;
								int nIndTri = -1;
								if (InterpolPktAttribut(BrkPkt, ref nIndTri, out Attribut))
									m_clPunkte[lPkt4].Attribut = Attribut;
							}
							//Dreicksplitten
							pclDreieckSave1 = pclKante2.m_clTriag1;
							pclDreieckSave2 = pclKante2.m_clTriag2;
							iDreieckSave   = pclDreieckSave1.Index3( i1, lPkt3 );

							if( pclDreieckSave2 != null )
							{
								dummy = pclDreieckSave2.Index3( i1, lPkt3 ); 

								m_clDreieck.DreieckLoeschen( pclDreieckSave1, m_clPunkte );
								m_clDreieck.DreieckLoeschen( pclDreieckSave2, m_clPunkte );

								// neue Dreiecke im Uhrzeigersinn abspeichern:
								// lPkt4 ist neuer Knoten, lPkt1,lPkt2 sind Ausgangsknoten Bruchkante
								// i1...,lPkt3 sind Ausgangsknoten des geteilten Streifens
								pclDreieckSave1 = this.AddDreieck( lPkt4, i1,   iDreieckSave );
								pclDreieckSave2 = this.AddDreieck( lPkt4, lPkt3, iDreieckSave );
								pclDreieckSave1 = this.AddDreieck( lPkt4, i1,   dummy );
								pclDreieckSave2 = this.AddDreieck( lPkt4, lPkt3, dummy );
							}
							else
							{
								m_clDreieck.DreieckLoeschen( pclDreieckSave1, m_clPunkte );

								pclDreieckSave1 = this.AddDreieck( lPkt4, i1,   iDreieckSave );
								pclDreieckSave1 = this.AddDreieck( lPkt4, lPkt3, iDreieckSave );
							}
						}
						else
						{ //Punkt exestiert bereits, ist einer der beiden Bruchkantenpunkte ?
							if(lPkt4 == lPkt1 || lPkt4 == lPkt2)
								continue;
						}

						//Polygone splitten
						if(!this.AddPunktToAllPolygone2P( lPkt4, lPkt1, lPkt2)) //Polygone aufsplitten
							return 0;
						if(lBrkTyp != E_melbeVik_Poly.KEINE_KANTE) // auch wenn sich verschiedene Bruchkanten schneiden
						{// schon im middle vorhandenen Bruchkanten splitten
							m_clPunkte.LoescheKante(i1, lPkt3, null);
							m_clPunkte.SetKantenTyp(i1, lPkt4, lBrkTyp, false);
							m_clPunkte.SetKantenTyp(lPkt3, lPkt4, lBrkTyp, false);
							if(!AddPunktToAllPolygone2P( lPkt4, i1, lPkt3 )) //Polygone aufsplitten
								return 0;
						}

						//WICHTIG - WICHTIG: die alte kante erst jetzt loeschen wegen Zeigerzugriff
						if(!m_clPunkte.SetKantenTyp(lPkt1, lPkt4, TypSave, true))
							return 0;
						if(!m_clPunkte.SetKantenTyp(lPkt2, lPkt4, TypSave, true)) // alte Bruchkante schon mal setzen
						{
							m_clPunkte.LoescheKante(lPkt1, lPkt4, null);
							return 0;
						}
						m_clPunkte.LoescheKante(lPkt1, lPkt2, null);

						return 1;
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// Einpassen Bruchkanten in DGM
		/// </summary>
		/// <returns></returns>  
        internal bool BruchkantenEinpassen(bool bIntPolDgm, bool bIntPolAttribut = false)
		{
			if (SwapTriangIfFreeDiagonaleIsBrk(false) == 0)
				return false;

			CL_melbeVik_Kante pclKante;
			int j, dummy;
			int iErstPktAlt    = -1;
			int iErstKanteAlt  = -1;
			int iLetztPktAlt   = -2;
			int iLetztKanteAlt = -2;
			int iErstPkt, iErstKante, iLetztPkt, iLetztKante;
			int iResult;
			iErstPkt    = -1;
			iErstKante  = -1;
			iLetztPkt   = -2;
			iLetztKante = -2;

			j = 0;
			do
			{
				bool bfirst = true;
				int i = 0;

				for (int i2 = 0; i2 < m_clPunkte.Count; i2++)
				{
					for (int j2 = 0; j2 < m_clPunkte[i2].AnzKanten; j2++)
					{
                        pclKante = m_clPunkte[i2].m_clKanten[j2];
						if((pclKante.m_eBruchkante != E_melbeVik_Poly.KEINE_KANTE) && (pclKante.m_clTriag1 == null))
						{ // Bruchkantensegment ohne Referenz
							//Nicht kuerzer werden lassen, da zwischen den Bruchkantenpunkten eine doppelte Bruchkante geben kann
							//fuer den Fall, dass Bruchkantenpolygon fast identisch mit einem Triangleck ist
							//then braekup bk segment
							if(bfirst)
							{
								iErstPkt   = i2;
								iErstKante = j2;
							}

							iLetztPkt   = i2;
							iLetztKante = j2;
							i ++;

							bfirst = false;

							iResult = this.BreakBrk( i2, j2, bIntPolDgm, bIntPolAttribut ); // aktuellen Bruchkantenabschnitt in 2 unterteilen
							if(iResult == 0)
								return false;
							else if(iResult == 1)
								i2 --; // Abschnittsloesung dann neu testen, da Dreiecke neue Bruchkantensegmente bekommen haben
							break;
						}
					}
				}

				if(CheckUserBreak())
				{
					ErrorMessage(34046, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34046, DGM_ErrorLevel.DGM_FATAL_ERROR, null);
					return false;
				}

				if((i == j) && (iErstPkt == iErstPktAlt) && (iErstKante == iErstKanteAlt) && (iLetztPkt == iLetztPktAlt) && (iLetztKante == iLetztKanteAlt))
				{
                    dummy = SwapTriangIfFreeDiagonaleIsBrk(true ); // letztes Mal
					break;
				}

				iErstPktAlt    = iErstPkt;
				iErstKanteAlt  = iErstKante;
				iLetztPktAlt   = iLetztPkt;
				iLetztKanteAlt = iLetztKante;
				j = i;
			
				dummy = SwapTriangIfFreeDiagonaleIsBrk(false); //Prozess soll abgebrochen werden, kein ERROR-MESS erzeugen
				if(dummy == 0)
					return false;
			} while(dummy == -1);

			return true;
		}
		/// <summary>
		/// Fallinien austauschen
		/// </summary>
		/// <returns></returns>
		public bool SwapFallLinien()
		{
			bool bInnerLoop, bResult, bAll;
			E_melbeVik_Poly kante1, kante2, kante3;

			int Pkt_1 = -1, Pkt_2 = -1, Pkt_3 = -1, Triang = -1;
			int Swap1 = -1, Swap2 = -1, Swap3 = -1;
			int Swap1n = -1, Swap2n = -1, Swap3n = -1; 
			int Swap1nn = -1, Swap2nn = -1, Swap3nn = -1;
			int nTriangSave = -1, nTriangSuccSave = -1;

			//Ist Swap nuetig ?
			if((!m_bMit_Bruchkanten) && (!m_bMit_Aussenrand) && (!m_bMit_Innenrand))
				return false;

			//erst einmal rein
			bResult = false;
			do
			{
				bAll = false;

				//erste TriangleID
				nTriangSuccSave = m_clDreieck.IndexFirstTriang();
				nTriangSave = nTriangSuccSave;

				if(CheckUserBreak())
					return false;

				//alle Dreiecke durchschauen
				do
				{
					CL_melbeVik_TRIANG pclDreieck = m_clDreieck[nTriangSave];

					Pkt_1 = m_clDreieck[nTriangSave].m_lIndPkt1;
					Pkt_2 = m_clDreieck[nTriangSave].m_lIndPkt2;
					Pkt_3 = m_clDreieck[nTriangSave].m_lIndPkt3;

					// Check ob FallLinie vorhanden
					if(!((m_clPunkte) [Pkt_1].Koordinaten.Z == (m_clPunkte) [Pkt_2].Koordinaten.Z) ||
						!((m_clPunkte) [Pkt_1].Koordinaten.Z == (m_clPunkte) [Pkt_3].Koordinaten.Z))
						goto loop_end; 

					// 'Bruchkante ueber Dreieck haengend' weitermachen ?
					if(!PunkteVonBruchkanten( Pkt_1, Pkt_2, Pkt_3 ))
						goto loop_end;

					Swap1 = -1;
					Swap1n = -1;
					Swap1nn = -1;

					//Welche Bruchkanten gibt's ?
					kante1 = m_clPunkte.IsBruchkante( Pkt_1, Pkt_2);
					kante2 = m_clPunkte.IsBruchkante( Pkt_2, Pkt_3);
					kante3 = m_clPunkte.IsBruchkante( Pkt_3, Pkt_1);

					if(kante1 != E_melbeVik_Poly.KEINE_KANTE)
					{
						if(kante2 == E_melbeVik_Poly.KEINE_KANTE)
						{
							Swap1 = Pkt_2;
							Swap2 = Pkt_3;
							Swap3 = Pkt_1;
						}
						if(kante3 == E_melbeVik_Poly.KEINE_KANTE)
						{
							if(Swap1 == -1)
							{
								Swap1 = Pkt_3;
								Swap2 = Pkt_1;
								Swap3 = Pkt_2;
							}
							else
							{
								Swap1n = Pkt_3;
								Swap2n = Pkt_1;
								Swap3n = Pkt_2;
							}
						}
					}
					else if(kante2 != E_melbeVik_Poly.KEINE_KANTE)
					{
						Swap1 = Pkt_1;
						Swap2 = Pkt_2;
						Swap3 = Pkt_3;
						if(kante3 == E_melbeVik_Poly.KEINE_KANTE)
						{
							Swap1n = Pkt_3;
							Swap2n = Pkt_1;
							Swap3n = Pkt_2;
						}
					}
					else if(kante3 != E_melbeVik_Poly.KEINE_KANTE)
					{
						Swap1 = Pkt_1;
						Swap2 = Pkt_2;
						Swap3 = Pkt_3;
						Swap1n = Pkt_2;
						Swap2n = Pkt_3;
						Swap3n = Pkt_1;
					}
					else
					{
						Swap1 = Pkt_1;
						Swap2 = Pkt_2;
						Swap3 = Pkt_3;
						Swap1n = Pkt_2;
						Swap2n = Pkt_3;
						Swap3n = Pkt_1;
						Swap1nn = Pkt_3;
						Swap2nn = Pkt_1;
						Swap3nn = Pkt_2;
					}

					bInnerLoop = false;

					while(!bInnerLoop && (Swap1 != -1))
					{
						//finde Nachbardreieck
						CL_melbeVik_TRIANG pclUseless = m_clPunkte.Dreieck2( pclDreieck, Swap1, Swap2 );
						if(pclUseless != null)
						{
							//auch nachher noch Fallinie ?
							Triang = pclUseless.Index3( Swap1, Swap2 );
							if( m_clPunkte[Swap1].Koordinaten.Z != m_clPunkte[Triang].Koordinaten.Z )
							{
								//ein Fall kann gefunden werden
								bInnerLoop = this.SwapTriang( pclDreieck,
									pclUseless,
									Swap1,
									Swap2, 
									Swap3,
									Triang,
									false );
								if(bInnerLoop)
								{
									bAll 	 = true;
									bResult	 = true;
								}
							}
						}
						Swap1 = Swap1n;
						Swap2 = Swap2n;
						Swap3 = Swap3n;
						Swap1n = Swap1nn;
						Swap2n = Swap2nn;
						Swap3n = Swap3nn;
						Swap1nn = -1;
					}

					//naechstes Dreieck im Uhrzeigersinn
loop_end:
					nTriangSave = m_clDreieck.SuccTriang(nTriangSave);
				} while( nTriangSave != nTriangSuccSave );
			}while(bAll);

			return bResult;
		}
		/// <summary>
		/// Konvertiere (temporaeres) GeometrieElement vom Typ PolyLine3D zum Rand
		/// </summary>
		/// <param name="clPoly"></param>
		/// <param name="clNewRnd"></param>
		/// <returns></returns>
		public bool ConvertToRnd( PolyLine3D clPoly, out CL_melbeVik_POLYGON clNewRnd )
		{
			int				Index;
			Point3D StPkt = new Point3D();
			bool            flag;
			clNewRnd = new CL_melbeVik_POLYGON();
			if(clNewRnd == null)
			{ // neues Rand-Poly anlegen
				this.ErrorMessage(34044, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR, null ); // MISSING MEMORY
				return false;
			}

			clPoly.CheckClosed();
			if ( !clPoly.Closed )
			{
				clPoly.Closed = true;
			}
			clNewRnd.m_bGeschlossen = clPoly.Closed;
			clNewRnd.m_eTyp = E_melbeVik_Poly.AUSSENRAND;

			flag = true;
			for (int i2 = 0; i2 < clPoly.Count; i2 ++)
			{ // fuer jeden ST-Punkt Punkt-Index ermitteln
				if( m_clPunkte.PunktExistiert( clPoly[i2], 0.0, out Index ) )
				{ // im Punktfeld gegeben ?
					if( clNewRnd.Count == 0 || ( clNewRnd.Count > 0 && Index != clNewRnd[clNewRnd.Count -1] ) ) // mShapePts sind abgeschnitten worden
						clNewRnd.Add( Index );
				}
				else
					goto Error; // kann nicht sein, muss immer gegeben sein
			}

			//erstes+letztes Element == ?
			clNewRnd.CheckUpClosed();

			if( !flag )
			{
				goto Error;
			}
			else
			{ // Versuch, den neuen Rand ins Dreiecksnetz zu integrieren
				Rand = clNewRnd;
				m_bMit_Aussenrand = true;
				flag = this.RedefineDgmKanten(); // here we go again
				if( flag )
					return true;
			}
			Error:
			m_bMit_Aussenrand = false;
			Rand = null;
			clNewRnd = null;
			return false;
		}
		/// <summary>
		///  Konvertiere (temporaeres) GeometrieElement vom Typ aldenorPolyLine zur Bruchkante
		/// </summary>
		/// <param name="clPoly"></param>
		/// <param name="clNewBrk"></param>
		/// <param name="bAsInnenRand"></param>
		/// <returns></returns>
		public bool ConvertToBrk( PolyLine3D clPoly, out CL_melbeVik_POLYGON clNewBrk, bool bAsInnenRand)
		{
			int				Index;
			Point3D StPkt = new Point3D();
			bool            flag;
			clNewBrk = new CL_melbeVik_POLYGON();
			if(clNewBrk == null) // neues Rand-Poly anlegen
			{ // neues Rand-Poly anlegen
				this.ErrorMessage(34044, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR, null ); // MISSING MEMORY
				return false;
			}

			clNewBrk.m_bGeschlossen = clPoly.Closed;
			if(bAsInnenRand)
				clNewBrk.m_eTyp = E_melbeVik_Poly.INNENRAND;
			else
				clNewBrk.m_eTyp = E_melbeVik_Poly.BRUCHKANTE;

			flag = true;
			for (int i2 = 0; i2 < clPoly.Count; i2 ++)
			{ // fuer jeden ST-Punkt Punkt-Index ermitteln
				if( m_clPunkte.PunktExistiert( clPoly[i2], 0.0, out Index ) )
				{ // im Punktfeld gegeben ?
					if( clNewBrk.Count == 0 || ( clNewBrk.Count > 0 && Index != clNewBrk[clNewBrk.Count -1] ) ) // mShapePts sind abgeschnitten worden
						clNewBrk.Add( Index );
				}
				else
					goto Error; // kann nicht sein, muss immer gegeben sein
			}

			//erstes+letztes Element == ?
			clNewBrk.CheckUpClosed();

			if( !flag )
			{
				goto Error;
			}
			else
			{ // Versuch, den neuen Rand ins Dreiecksnetz zu integrieren
				m_clBrks.Add( clNewBrk );
				if(clNewBrk.m_eTyp == E_melbeVik_Poly.INNENRAND)
					m_bMit_Innenrand = true;
				else
					m_bMit_Bruchkanten = true;

				flag = this.RedefineDgmKanten(); // here we go again
				if( !flag )
				{
					m_clBrks.RemoveAt( m_clBrks.Count - 1 );
				}
				else
					return true;          
			}
			Error:
			if(m_clBrks.Count == 0)
			{
				m_bMit_Innenrand   = false;
				m_bMit_Bruchkanten = false;
			}
			clNewBrk = null;
			return false;
		}
		/// <summary>
		/// einfuegen Bruchkante in DGM
		/// </summary>
		/// <param name="vPktPoly"></param>
		/// <param name="nAnzPktPoly"></param>
		/// <param name="bPolyClosed"></param>
		/// <param name="bIntPolDgm"></param>
		/// <param name="bIntPolAttribut"></param>
		/// <param name="clNewBrk"></param>
		/// <returns></returns>
		public bool InsertBrk(Point3D[] vPktPoly, int nAnzPktPoly, bool bPolyClosed,
			bool bIntPolDgm, bool bIntPolAttribut, out CL_melbeVik_POLYGON clNewBrk)
		{
		    Point3D StPkt = new Point3D();
		    clNewBrk = new CL_melbeVik_POLYGON();

		    if(clNewBrk == null) // neues Rand-Poly anlegen
		    { // neues Rand-Poly anlegen
			    ErrorMessage(34044, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34044, DGM_ErrorLevel.DGM_FATAL_ERROR, null ); // MISSING MEMORY
			    return false;
		    }

		    clNewBrk.m_bGeschlossen = bPolyClosed;
		    if(bPolyClosed)
			    clNewBrk.m_eTyp = E_melbeVik_Poly.INNENRAND;
		    else
			    clNewBrk.m_eTyp = E_melbeVik_Poly.BRUCHKANTE;

		    bool flag = true;
		    bool flag1;
		    for (int i = 0; i < nAnzPktPoly; i ++)
		    { // fuer jeden ST-Punkt Punkt-Index ermitteln
			    flag1 = false;
			    int Index;
			    if(m_clPunkte.PunktExistiert( vPktPoly[i], 0.0, out Index))
			    { // im Punktfeld gegeben ?
				    clNewBrk.Add( Index );

				    if(bIntPolDgm)
					    vPktPoly[i].Z = m_clPunkte[Index].Koordinaten.Z;
				    else
					    m_clPunkte[Index].Koordinaten.Z = vPktPoly[i].Z;
			    }
			    else
			    {
				    int nTriangleIndex;
				    double Attribut = double.NaN;
				    nTriangleIndex = this.SucheDreieckFuerPkt( vPktPoly[i], 0);

				    if(nTriangleIndex >= 0) 
				    {						
					    if (bIntPolAttribut)
					    { //Schnittpunkt an vorhandenes Dreieck anpassen
						    Attribut = InterpoliereDreieckAttribut(vPktPoly[i], nTriangleIndex);
					    }
					    if(bIntPolDgm)
						    vPktPoly[i].Z = InterpoliereDreieck( vPktPoly[i], nTriangleIndex);

					    CL_melbeVik_TRIANG pclDreieck = m_clDreieck[nTriangleIndex];
					    //fuege den neuen Bruchkantenpunkt hinzu und splitte das TriangleID

					    if( PunktInclTriangHinzufuegen( vPktPoly[i], pclDreieck, out Index ) )
					    {
						    clNewBrk.Add( Index);
						    if (MitAttributen && !double.IsNaN(Attribut))
							    m_clPunkte[Index].Attribut = Attribut;
					    }
					    else
						    flag1 = true;
				    }
				    else
					    flag1 = true;

				    if(flag1)
				    {
					    String szMessage;
					    Point3D tempPt = new Point3D();
					    m_clBks.PktUcsToWcs(tempPt, vPktPoly[i]);
					    szMessage = String.Format("( {0:####.###}), {1:####.###})", tempPt.X, tempPt.Y );
					    ErrorMessage(34066, aldenor.DGM.Properties.melbeVikRes.IDS_DGMLIB_34066, DGM_ErrorLevel.DGM_FATAL_ERROR, szMessage);
					    flag = false;
				    }
			    }
		    }
		    if( !flag )
		    {
			    goto Error;
		    }
		    else
		    {
			    //erstes+letztes Element == ?
			    clNewBrk.CheckUpClosed();

			    // Bruchkanten aufsplitten.
			    int i = 0;

			    while (i < nAnzPktPoly - 1)
			    {
				    int lPkt1 = clNewBrk[i];
				    int lPkt2 = clNewBrk[i+1];

				    if(m_clPunkte.IsBruchkante( lPkt1, lPkt2 ) != E_melbeVik_Poly.KEINE_KANTE)
				    {
					    try
					    {
						    if(!SplitAllPolygone2P( lPkt1, lPkt2 ))
							    goto Error;
					    }
					    catch
					    {
						    goto Error;
					    }
				    }
				    i ++;
			    }

			    //identische hintereinander liegende Punkte im Bruchkantenpolygon entfernen
			    //und aus evtl. uebriggebliebenen one-way kanten eine weitere Bruchkantenpruefung anstossen
			    clNewBrk.CheckIdentPktInSerie();

			    //Extremwerte des Polygons berechnen
			    clNewBrk.Extremwerte(m_clPunkte);

			    //fuege Bruchkantenpolygon in Polygoncontainer ein
			    m_clBrks.Add( clNewBrk );
			    if(clNewBrk.m_eTyp == E_melbeVik_Poly.INNENRAND)
				    m_bMit_Innenrand = true;
			    else
				    m_bMit_Bruchkanten = true;

			    //pruefe und schneide evtl. vorhandene weitere Bruchkanten,
			    //die von der neuen Bruchkante geschnitten werden 
			    flag1 = RedefineDgmKanten();
			    if (flag1)
				    flag1 = BruchkantenEinpassen(bIntPolDgm, MitAttributen);

			    if( !flag1 )
			    {
				    m_clBrks.RemoveAt( m_clBrks.Count - 1 );
			    }
			    else
				    return true;               
		    }

		    Error:
		    if(m_clBrks.Count == 0)
		    {
			    m_bMit_Innenrand   = false;
			    m_bMit_Bruchkanten = false;
		    }            
		    clNewBrk = null;
		    return false;
		}
        /// <summary>
        /// Bruchkante ohne das Interpolieren von Attributen hinzufuegen
        /// </summary>
        /// <param name="vPktPoly"></param>
        /// <param name="nAnzPktPoly"></param>
        /// <param name="bPolyClosed"></param>
        /// <param name="bIntPolDgm"></param>
        /// <param name="clNewBrk"></param>
        /// <returns></returns>
        public bool InsertBrk(Point3D[] vPktPoly, int nAnzPktPoly, bool bPolyClosed,
            bool bIntPolDgm,  out CL_melbeVik_POLYGON clNewBrk)
        {
            return InsertBrk(vPktPoly, nAnzPktPoly, bPolyClosed, bIntPolDgm, false, out clNewBrk);
        }
        /// <summary>
        /// neue Bruchkante hinzufuegen
        /// </summary>
        /// <param name="clPoly"></param>
        /// <param name="bIntPolDgm"></param>
        /// <param name="clNewBrk"></param>
        /// <returns></returns>
        public bool InsertBrk( PolyLine3D clPoly, bool bIntPolDgm, out CL_melbeVik_POLYGON clNewBrk )
		{
			int    nAnzPktPoly = 0;
			bool bPolyClosed = clPoly.Closed;
			Point3D[] vPktPoly = clPoly.CreatePktVector(ref nAnzPktPoly, bPolyClosed  );

			return this.InsertBrk(vPktPoly, nAnzPktPoly, bPolyClosed, bIntPolDgm, false, out clNewBrk );
		}
        /// <summary>
        /// Einfuegen von zusammenhaengenden Punkten ohne Randinformation ins Dreiecksnetz
        /// </summary>
        /// <param name="vPktPoly"></param>
        /// <param name="nAnzPktPoly"></param>
        /// <returns></returns>
        internal bool InsertPunkteVektor_DgmOhneRand(Point3D[] vPktPoly, int nAnzPktPoly)
        {
            int Index;

            for (int i = 0; i < nAnzPktPoly; i++)
            {  // Schleife zum Einfuegen aller Punkte in Punktliste
                if (!PunktInclTriangHinzufuegen(vPktPoly[i], null, out Index))
                    return false;
            }
            return true;
        }
		/// <summary>
		/// Einfuegen von aufeinanderfolgenden Punkten (einschl. schon existierender) ins Dreiecksnetz
		/// </summary>
		/// <remarks>
		/// Dieser Algorithmus dient als schneller Algorithmus fuer sehr grosse zu importierende Flaechen.
		/// Er kann verwendet werden, wenn die Reihenfolge der Punktfolge und die Pruefung
		/// der Punkte von Rand + Kanten einander entsprechen. 
		/// Daher ist auch kein Rand fuer die Erkennung der Reihenfolge noetig
		/// </remarks>
		/// <param name="vPktPoly"></param>
		/// <param name="nAnzPktPoly"></param>
		/// <returns></returns>
		internal bool InsertPunkteVektor(Point3D[] vPktPoly, int nAnzPktPoly)
		{
			int Index, Index2;
			int nextIndex;
			int poly, kante;
			CL_melbeVik_Kante pclKante = null;

			if(m_clRand == null || (m_clRand.Count < 2))
			{ //Einfuegen in Punktliste ohne Randinformation
				return InsertPunkteVektor_DgmOhneRand(vPktPoly, nAnzPktPoly);
			}

			//Einfuegen in Punktliste mit Randinformation
			int ind_cnt = 0;
			Index = m_clRand[ind_cnt];
            if(!vPktPoly[0].IDENT_2D(m_clPunkte[Index].Koordinaten))
            {
                return false;
            }

            //inserten der Rand-Punkte
            while (nAnzPktPoly > m_clRand.Count)
            {
                //ersten Punkt suchen, der im Randpolygon noch nicht vorkommt, ind_cnt ist sein Vorgaenger
                ind_cnt = -1;
                for (int iTotal = 0; iTotal < m_clRand.Count; iTotal++)
                {
                    Index = m_clRand[iTotal];
                    if (!vPktPoly[iTotal].IDENT_2D(m_clPunkte[Index].Koordinaten))
                    {
                        ind_cnt = iTotal - 1;
                        break;
                    }
                }
                if (ind_cnt == -1)
                    return false;

                Index = m_clRand[ind_cnt];
                Index2 = m_clRand[ind_cnt+1];
                nextIndex = -1;
                for (int jTotal = ind_cnt +1; jTotal < nAnzPktPoly; jTotal++)
                {
                    if (vPktPoly[jTotal].IDENT_2D(m_clPunkte[Index2].Koordinaten))
                    {
                        nextIndex = jTotal;
                        break;
                    }
                }
                if (nextIndex == -1 || nextIndex == ind_cnt+1)
                    return false;
                nextIndex = ind_cnt + 1;

                kante = m_clPunkte.GetKante(Index, Index2, out poly);
                if (poly == -1 || kante == -1)
                    return false;

                pclKante = m_clPunkte[poly].m_clKanten[kante];
                if (pclKante.m_clTriag1 == null || pclKante.m_clTriag2 != null)
                    return false;

                CL_melbeVik_TRIANG pclDreieck = pclKante.m_clTriag1;

                if (!PunktInclTriangHinzufuegen(vPktPoly[nextIndex], pclDreieck, out Index))
                    return false;
            }

            return true;
		}
	}
}
