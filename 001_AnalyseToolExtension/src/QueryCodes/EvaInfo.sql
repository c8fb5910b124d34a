SELECT plr.runid, plr.id_type, plr.run_date, plr.result, plr.bin_num, plr.station, plr.material,
       plr.tsw, plr.tsw_version, plr.tsw_type, plr.testplan, plr.testplan_version, plr.testplan_group,
       plr.job, plr.run_key_prt key, plr.run_seq_key seq
FROM evaprod.pd_lfd_run plr
WHERE plr.runid = ':unitId'
ORDER BY plr.run_date DESC
