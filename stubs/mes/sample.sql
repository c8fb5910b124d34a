-- One small LIPS unit to try the example on: board LIPS-B-0001 on the n_LIPS_10 carrier LIPS-N-0001,
-- which also holds a scrapped position. The board is in WIP at AOI after a failed EVA run, and has
-- MAMA material, a build part and an analysis; the carrier has WIP and EVA rows of its own.
INSERT INTO job.t_job (job_id, terminate_at, lock_descript) VALUES ('1200345', NULL, NULL);

INSERT INTO wip.t_wip (unit_id, id_type, pre_unit_id, order_info, updated, equipment, station, desc_short, checkin, fail, yield, loss, material, subset_id, process) VALUES
    ('LIPS-B-0001', 'LIPS_BOARD', 'LIPS-R-0001', '1200345', '2026-12-01 08:15:00', 'AOI_01', 'AOI', 'AOI', 1, 1, 0, 0, '2850528200201', '1', 'LACQUERING'),
    ('LIPS-N-0001', 'n_LIPS_10', NULL, '1200345', '2026-12-01 08:15:00', 'AOI_01', 'AOI', 'AOI', 1, 1, 0, 0, '2850528200201', NULL, 'LACQUERING');
INSERT INTO wip.t_wip_his (unit_id, id_type, order_info, updated, equipment, station, desc_short, checkin, fail, yield, loss, material, process) VALUES
    ('LIPS-R-0001', 'LIPS_RAW', '1200300', '2026-11-30 22:40:00', 'SMT_03', 'SMT', 'Placement', 1, 0, 1, 0, '2850528200100', 'SMT');

INSERT INTO evaprod.pd_lfd_run (runid, id_type, run_key_prt, run_seq_key, run_date, result, bin_num, station, material, tsw, tsw_version, tsw_type, testplan, testplan_version, testplan_group, job) VALUES
    ('LIPS-B-0001', 'LIPS_BOARD', '7001', '1', '2026-12-01 08:14:00', 'FAIL', '12', 'AOI_01', '2850528200201', 'AOI', '3.2', 'VISION', 'LACQUERINGAOI_T', '5', 'LACQUERING', '1200345'),
    ('LIPS-N-0001', 'n_LIPS_10', '7002', '1', '2026-12-01 08:14:00', 'FAIL', '12', 'AOI_01', '2850528200201', 'AOI', '3.2', 'VISION', 'LACQUERINGAOI_T', '5', 'LACQUERING', '1200345');
INSERT INTO evaprod.pd_lfd_ted (run_key_prt, run_seq_key, order_id, sub_order_id, test_id, description, result, value, min_val, max_val, value_type, attribute, test_textinfo) VALUES
    ('7001', '1', 1, 1, 'T001', 'Lacquer coverage', 'PASS', 97.5, 90, 100, 'PERCENT', 'TOP', NULL),
    ('7001', '1', 2, 1, 'T002', 'Lacquer bubble count', 'FAIL', 4, 0, 2, 'COUNT', 'TOP', 'Bubbles near X12');
INSERT INTO evaprod.pd_lfd_ted2 (run_key_prt, run_seq_key, txt_info) VALUES ('7001', '1', 'AOI image set 7001/1');

INSERT INTO mama.t_mat_def (mat_def_id, part_number, part_name) VALUES ('MD-1', '2850528200201', 'LIPS board, lacquered top');
INSERT INTO mama.t_mat_container (part_id, part_id_type, mat_def_id) VALUES ('LIPS-B-0001', 'LIPS_BOARD', 'MD-1');

INSERT INTO wip.t_build (parent_id, parent_id_type, part_id, part_id_type, description, created) VALUES
    ('LIPS-B-0001', 'LIPS_BOARD', 'IC-0042', 'COMPONENT', 'Driver IC', '2026-11-30 23:05:00');

INSERT INTO carma.t_carrier (car_id, qty, operator, created, updated) VALUES
    ('LIPS-N-0001', 2, 'kovacs.p', '2026-11-30 23:10:00', '2026-12-01 07:50:00');
INSERT INTO carma.t_car_subunit_log (car_id, car_id_type, car_type, transaction_type, pos_id, subunit_id, subunit_id_type, updated) VALUES
    ('LIPS-N-0001', 'n_LIPS_10', 'NUTZEN', 'Add_Subunit', '1', 'LIPS-B-0001', 'LIPS_BOARD', '2026-11-30 23:10:00'),
    ('LIPS-N-0001', 'n_LIPS_10', 'NUTZEN', 'Add_Subunit', '2', 'LIPS-B-0002', 'LIPS_BOARD', '2026-11-30 23:10:00'),
    ('LIPS-N-0001', 'n_LIPS_10', 'NUTZEN', 'Scrap_Subunit', '2S', 'LIPS-B-0002', 'LIPS_BOARD', '2026-12-01 07:50:00');

INSERT INTO pa.t_analysis (unit_id, created, operator, user_comment) VALUES
    ('LIPS-B-0001', '2026-12-01 09:00:00', 'nagy.a', 'Bubbles at X12, lacquer repair');
